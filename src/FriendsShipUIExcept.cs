using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The companion page: shows one companion's level, favour and gifts left, and takes the gifts
/// dragged onto GiftTarget (DragTool) as favour, paid with energy.
/// </summary>
public class FriendsShipUIExcept : MonoBehaviour
{
    private static FriendsShipUIExcept Inst;

    public static FriendsShipUIExcept Instance
    {
        get
        {
            return Inst;
        }
    }

    //最高等级
    private const int MaxLevel = 19;

    //送礼提示（子物体Image淡入淡出）
    public GameObject GiveGiftTipsObj;

    //友谊数据
    [HideInInspector]
    public FriendsSaveData friendsSaveData;

    //玩家数据
    [HideInInspector]
    public PlayerSaveData playerSaveData;

    //当前展示的角色（friendsList的下标）
    public int whichRole;

    private Text levelText;
    private Text favourText;
    private Text giftNumberText;
    private Button closeBtn;

    private void Awake()
    {
        Inst = this;
        if (GiveGiftTipsObj == null)
        {
            GiveGiftTipsObj = transform.Find("GiveGiftTips").gameObject;
        }
        levelText = transform.Find("Level").GetComponent<Text>();
        favourText = transform.Find("Favour").GetComponent<Text>();
        giftNumberText = transform.Find("GiftNumber").GetComponent<Text>();
        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();
        closeBtn.onClick.AddListener(ClosePage);
    }

    private void OnEnable()
    {
        // The daily allowances are repaired first, so the data loaded below is the saved one.
        LocalDataMgr.Instance.InitJudge();
        LoadData();
        ShowRole();
    }

    private void LoadData()
    {
        friendsSaveData = GameMgr.Instance.friendsSaveData;
        playerSaveData = GameMgr.Instance.playerSaveData;
    }

    /// <summary>
    /// 显示角色等级、好感度、剩余礼物
    /// </summary>
    private void ShowRole()
    {
        FriendsModel role = friendsSaveData.friendsList[whichRole];
        levelText.text = string.Format("好感等级：{0}", role.localLevel);
        favourText.text = string.Format("好感度：{0}/{1}", role.localLevelHaveFavorability, role.localLevelAllFavorability);
        giftNumberText.text = string.Format("剩余礼物：{0}/{1}", role.giftNumber, role.giftNumberMax);
    }

    private void ClosePage()
    {
        transform.parent.parent.Find("Audio/BackOrTanleAudio").GetComponent<AudioSource>().Play();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 送出礼物：扣除灵元和送礼次数，好感度计入当前等级及其阶段，够了就升级
    /// </summary>
    /// <param name="price">礼物价格（灵元）</param>
    /// <param name="exp">礼物增加的好感度</param>
    public void EatItemAddExp(int price, int exp)
    {
        FriendsModel role = friendsSaveData.friendsList[whichRole];
        // Same test as DragTool's: a gift left and more energy than the price.
        if (role.giftNumber <= 0 || playerSaveData.unExperience <= price)
        {
            Debug.Log("没有礼物次数或灵元不足");
            return;
        }

        playerSaveData.unExperience -= price;
        role.giftNumber -= 1;

        // Favour fills the current level; the rest carries into the next ones. At the top level
        // the bar stays full and the rest is lost.
        int rest = exp;
        while (rest > 0)
        {
            int add = Math.Min(rest, role.localLevelAllFavorability - role.localLevelHaveFavorability);
            if (add > 0)
            {
                role.localLevelHaveFavorability += add;
                AddStageFavorability(role, StageOf(role.localLevel), add);
                rest -= add;
            }
            if (role.localLevelHaveFavorability < role.localLevelAllFavorability)
            {
                break;
            }
            if (role.localLevel >= MaxLevel)
            {
                role.localLevelHaveFavorability = role.localLevelAllFavorability;
                break;
            }
            role.localLevel++;
            role.localLevelHaveFavorability = 0;
            role.localLevelAllFavorability = Utility.GetAllFavorability(role.localLevel, role.id);
        }

        role.levelStage = StageOf(role.localLevel);
        role.localUnlockTalent = role.levelStage;
        // Both saves reload GameMgr's objects, so the page takes the fresh ones.
        LocalDataMgr.Instance.SaveFriendsData(friendsSaveData);
        LocalDataMgr.Instance.SavePlayerData(playerSaveData);
        LoadData();
        ShowRole();
    }

    /// <summary>
    /// 等级所在阶段：0-4为0，5-12为1，13-19为2
    /// </summary>
    private static int StageOf(int level)
    {
        if (level <= 4)
        {
            return 0;
        }
        if (level <= 12)
        {
            return 1;
        }
        return 2;
    }

    private static void AddStageFavorability(FriendsModel role, int stage, int add)
    {
        switch (stage)
        {
            case 0:
                role.entireLevelHaveFavorabilityFrist += add;
                break;
            case 1:
                role.entireLevelHaveFavorabilitySecond += add;
                break;
            default:
                role.entireLevelHaveFavorabilityThird += add;
                break;
        }
    }
}
