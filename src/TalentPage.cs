using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The talent page: one card per offered talent, a refresh that spends one of the player's
/// refreshes, and a confirm that goes on with one to three chosen talents.
/// </summary>
public class TalentPage : MonoBehaviour
{
    /// <summary>
    /// The card, with TalentObjData and TalentScripts.
    /// </summary>
    public GameObject talentPrefab;

    private Transform _content;

    private void Awake()
    {
        _content = transform.Find("ScrollView/Viewport/Content");
        transform.Find("RefreshBtn").GetComponent<Button>().onClick.AddListener(Refresh);
        transform.Find("ConfirmBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (TalentList.tempList.Count >= 1 && TalentList.tempList.Count <= 3)
            {
                GameMgr.Instance._gameStates = Utility.GameStates.Property;
            }
            else
            {
                GameMgr.Instance.ShowQuitText("请选择1到3个天赋", Color.white);
            }
        });
    }

    private void OnEnable()
    {
        ShowCards();
    }

    private void Refresh()
    {
        if (GameMgr.Instance.playerSaveData.upDateTalentsCount <= 0)
        {
            return;
        }
        GameMgr.Instance.playerSaveData.upDateTalentsCount--;
        LocalDataMgr.Instance.SavePlayerData(GameMgr.Instance.playerSaveData);
        ScreenLoaclTalent.ReturnList(GameMgr.Instance.GetRes);
        ShowCards();
    }

    private void ShowCards()
    {
        for (int i = 0; i < _content.childCount; i++)
        {
            Destroy(_content.GetChild(i).gameObject);
        }
        TalentList.tempList.Clear();
        foreach (TalentData talent in TalentList.talentList)
        {
            TalentObjData card = Instantiate(talentPrefab, _content).GetComponent<TalentObjData>();
            card._talentData = talent;
            card._id = talent.id;
            card._lable = talent.name;
            card._rarity = talent.weight <= 10 ? 3 : talent.weight <= 30 ? 2 : talent.weight <= 60 ? 1 : 0;
            card._isClick = true;
            card._lockTalentNum = GameMgr.Instance.RoleTalent;
            // A locked pick keeps its card chosen and its lock slot.
            if (TalentList.lockedTalentList.Contains(talent))
            {
                card._isOn = true;
                card._isLock = true;
                TalentList.tempList.Add(card);
            }
        }
    }
}
