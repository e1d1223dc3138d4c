/*
 * Drives the realm and attribute panel: it spends the player's unused experience into a level
 * progress bar and lets the player spend, or refund, the attribute points that level-ups grant.
 * OnEnable loads playerSaveData_m and reconciles its level. Each frame, Update redraws the texts
 * and slider from that data, repeats the upgrade step while the button is held, and, when
 * GameMgr's award switch is on, spawns award orbs that cross the panel. Clicking a plain orb
 * queues its experience at once. Clicking an ad orb opens an ad panel, and the amount is queued
 * only when the ad callback reports success. Ad results arrive through EventSystems.Stimulate and
 * are routed by adType, and queued experience is paid into unExperience by a coroutine in
 * installments.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
/// <summary>
/// 境界，属性ui界面
/// </summary>
public class ExperienceUI : MonoBehaviour
{

    private Button returnUp; //返回按钮
    private Button powerBtn; //力量加点
    private Button wisdomBtn; //智慧加点
    private Button physiqueBtn; //体魄加点
    private Button familyBtn; //气运加点
    private Button soulAttBtn; //灵魂属性加点

    private Button resetBtn; //重置加点
    private GameObject ResetBtnObj; //重置加点游戏物体
    private ButtonLongPress upgradeBtn; //突破境界按钮

    /// <summary>
    /// Recomputed from Utility.GetAllExperience(level) on enable and at each level-up; it is the
    /// slider maximum and the base of the 1/50 upgrade step and of the award amounts.
    /// </summary>
    private int upgradeProgressExp; //升级到下一级需要的总经验值

    private GameObject unusedExperienceObj; //待使用经验文本游戏物体

    private Text unusedExperienceText; //待使用经验文本组件
    private Text usedAttText; //已使用经验文本组件
    private Text bodyCenterTxt; //境界折射文本游戏物体
    private Text powerTxt; //力量文本
    private Text wisdomTxt; //智慧文本
    private Text physiqueTxt; //体魄文本
    private Text familyTxt; //气运文本
    private Text progressText; //进度文本
    private Text resetUnmberTxt; //重置次数文本
    private Text resetText; //重置文本
    private Slider progressBar; //进度条进度

    private GameObject powerObj; //境界之力图片游戏物体
    private GameObject wisdomObj; //智慧图片游戏物体
    private GameObject physiqueObj; //体魄图片游戏物体
    private GameObject familyObj; //气运图片游戏物体

    private Tween powerTween; //力量运动DO
    private Tween wisdomTween; //智慧运动DO
    private Tween physiqueTween; //体魄运动DO
    private Tween familyTween; //气运运动DO

    /// <summary>
    /// While the upgrade button is held, UpgradeBtn runs once btnTime passes this value. At 60 fps
    /// a frame adds about 0.0167 s, so the third frame crosses 0.04 and the hold gives roughly 20
    /// steps per second.
    /// </summary>
    private float btnInterval = 0.04f; //按钮间隔
    private float btnTime; //按钮计时

    public GameObject absorb; //吸收特效预制体
    private Vector3 startPos; //起始点
    private Vector3 curvePos; //角坐标
    private Vector3 endPos; //终点
    private Vector3 staPos; //经验起始位置

    private Vector3 startAwardPos; //奖励光球的起始点
    private Vector3 curveAwardPos; //奖励光球的角坐标
    private Vector3 endAwardPos; //光球的终点
    private Vector3 startBoomPos; //爆炸金币起始点
    private Vector3 curveBoomPos; //爆炸金币角坐标
    private Vector3 endBoomPos; //爆炸金币终点

    private AttAniPool attPool; //获取属性池脚本


    private PlayerSaveData playerSaveData_m;
    public Sprite haveTuImResBtn; //重置有次数按钮
    public Sprite noTuImResBtn; //重置无次数按钮

    private GameObject award; //丹、仙果、奶奶小人等奖励预制体图片

    public GameObject[] awardBtnObj;//奖励按钮

    public GameObject itemEffect; //吃到时的丹、仙果、奶奶小人闪光特效
    public GameObject JyPrefab; //机缘奖励光球

    private GameObject AwardAdvObj; //机缘奖励广告面板图片

    /// <summary>
    /// Threshold for Random.Range(0, 100), which yields 0 to 99. At 1, draws of 2 to 99 give a
    /// plain orb, so an ad orb has a 2% chance. Each plain orb raises the threshold by one, and an
    /// ad orb sets it back to 1.
    /// </summary>
    private float whichAwardNumber = 1; //奖励类型的随机概率值

    /// <summary>
    /// Counts down in RefreshAward. The first orb appears after 3 s, and later gaps are drawn as
    /// whole seconds.
    /// </summary>
    private float awardTime = 3; //奖励产生的时间间隔

    /// <summary>
    /// Experience amounts waiting to be paid out. Update takes one per frame and hands it to
    /// AwardUpExp.
    /// </summary>
    private Queue<int> awardQueue = new Queue<int>(); //机缘奖励队列

    /// <summary>
    /// Used both as the number of installments in AwardUpExp and as the number of burst orbs in
    /// BoomAward.
    /// </summary>
    private int jump = 5; //机缘奖励灵元分次飘出的次数

    private float delayTime = 15; //广告回调延迟时间

    private int adType; // 0为什么都不返回。1为重置广告。2为机缘广告

    /// <summary>
    /// The clicked ad orb and its amount are held here until AwardAdvCallBack pays them.
    /// </summary>
    private GameObject thisGold;
    private int thisGoldExp;
    private GameObject absorbClone; //吸收特效预制体克隆体
    private GameObject absorbCloneTwo;
    private GameObject lingFlyClone;
    /// <summary>
    /// Gates the dequeue in Update. It starts false, and a click on any award orb sets it true.
    /// </summary>
    private bool isUpda;
    /// <summary>
    /// Binding happens here so that the fields exist before Start registers listeners on them.
    /// </summary>
    private void Awake()
    {
        BindLoad(); //绑定加载游戏物体

    }

    void Start()
    {
        ButtonClick(); //注册按钮点击事件
    }


    private void OnEnable()
    {
        // Both handlers listen to the same event. adType, set when an ad is requested, decides
        // which one acts on the result.
        EventSystems.Stimulate += ResetAdvCallBack; //重置广告回调方法
        EventSystems.Stimulate += AwardAdvCallBack; //机缘广告回调方法
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            GameMgr.Instance.ShowBanner = false;
        }
        GameMgr.Instance.ShowInter(1);
        GameMgr.Instance.ByChipingLerp(false);

        // The old saved data is read before the player data is loaded. LevelAndPoint may then
        // change level, so the requirement is computed only after it.
        LocalDataMgr.Instance.ReadOldSavedData();
        playerSaveData_m = LocalDataMgr.Instance.LoadPlayerData(); //加载玩家数据
        LevelAndPoint();

        upgradeProgressExp = Utility.GetAllExperience(playerSaveData_m.level); //获取升级所需的总经验值

        if (GameMgr.Instance.IsBanner == "1")
        {
            ADMgr.Instance.LoadBanner("YOUR_BANNER_AD_ID", true);
        }
    }

    /// <summary>
    /// Update redraws from playerSaveData_m every frame, so the point and experience handlers only
    /// change that data and never touch the texts themselves.
    /// </summary>
    private void Update()
    {
        UpgradeBtnLongTime(); //长按升级按钮事件
        TextRender(); //文本UI渲染
        SliderRender(); //进度条UI渲染

        // The long-press component's state picks how the tap effect clone ends: state 1 schedules
        // its removal in 3 s, and state 2 removes it at once.
        if (ButtonLongPress.Instence.isOnlyOnClick == 1) //点击了升级按钮
        {

            Destroy(absorbClone, 3); //释放吸收特效
        }
        if (ButtonLongPress.Instence.isOnlyOnClick == 2) //长按了升级按钮
        {

            Destroy(absorbClone); //释放吸收特效
        }

        // When the hold is released, the long-press effect clone is scheduled for removal 3 s
        // later.
        if (upgradeBtn.onUp)
        {

            Destroy(absorbCloneTwo, 3); //释放长按松开后的吸收特效
        }

        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            ADMgr.Instance.HibeNativeBanner();
        }

        RefreshAward(); //刷新机缘
        // At most one queued amount starts paying out per frame. Several clicks in a row therefore
        // start their coroutines on consecutive frames.
        if (awardQueue.Count > 0 && isUpda)
        {
            isUpda = false;
            StartCoroutine(AwardUpExp(awardQueue.Dequeue()));
            isUpda = true;
        }
    }

    /// <summary>
    /// Unsubscribing mirrors OnEnable. Without it, each re-enable would add the handlers again and
    /// a single ad result would run them several times.
    /// </summary>
    private void OnDisable()
    {
        GameMgr.Instance.ShowBanner = true;
        LocalDataMgr.Instance.SavePlayerData(playerSaveData_m); //存储玩家数据
        EventSystems.Stimulate -= ResetAdvCallBack;
        EventSystems.Stimulate -= AwardAdvCallBack;
    }


    /// <summary>
    /// 转换成原来的形式
    /// </summary>
    private void LevelAndPoint()
    {
        // Level is treated as the total of the points spent in the four stats plus the unspent
        // attribute points. For example, power 3, wisdom 2, physique 0, family 1 and attribute 4
        // give level 10. The data is saved only when the stored level differs.
        int oldLevel = playerSaveData_m.level;
        int newLevel = playerSaveData_m.powerAtt + playerSaveData_m.wisdomAtt + playerSaveData_m.physiqueAtt
            + playerSaveData_m.familyAtt + playerSaveData_m.attribute;
        if (oldLevel != newLevel) //等级不相等
        {
            playerSaveData_m.level = newLevel;
            LocalDataMgr.Instance.SavePlayerData(playerSaveData_m); //存储玩家数据
        }
    }




    /// <summary>
    /// 绑定组件
    /// </summary>
    private void BindLoad()
    {
        // The two layouts use different hierarchy paths. The fantasy layout binds no soulAttBtn,
        // award or AwardAdvObj, so those fields stay null there.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            returnUp = transform.Find("Box/ReturnUpBtn").GetComponent<Button>(); //记载组件



            unusedExperienceText = transform.Find("UEbox/GameObject/Font/Text").GetComponent<Text>();
            usedAttText = transform.Find("UEbox/UsedAttribute/Text").GetComponent<Text>();
            bodyCenterTxt = transform.Find("BodyAndAttribute/BodyImAndAni/Garde/Text").GetComponent<Text>();

            powerBtn = transform.Find("BodyAndAttribute/BodyImAndAni/Image/PowerButton").GetComponent<Button>();
            wisdomBtn = transform.Find("BodyAndAttribute/BodyImAndAni/Image/WisdomButton").GetComponent<Button>();
            physiqueBtn = transform.Find("BodyAndAttribute/BodyImAndAni/Image/PhysiqueButton").GetComponent<Button>();
            familyBtn = transform.Find("BodyAndAttribute/BodyImAndAni/Image/FamilyButton").GetComponent<Button>();

            // Each of these objects is the same one that carries the matching stat button.
            powerObj = transform.Find("BodyAndAttribute/BodyImAndAni/Image/PowerButton").gameObject;
            wisdomObj = transform.Find("BodyAndAttribute/BodyImAndAni/Image/WisdomButton").gameObject;
            physiqueObj = transform.Find("BodyAndAttribute/BodyImAndAni/Image/PhysiqueButton").gameObject;
            familyObj = transform.Find("BodyAndAttribute/BodyImAndAni/Image/FamilyButton").gameObject;

            powerTxt = transform.Find("BodyAndAttribute/BodyImAndAni/Image/PowerButton/Text").GetComponent<Text>();
            wisdomTxt = transform.Find("BodyAndAttribute/BodyImAndAni/Image/WisdomButton/Text").GetComponent<Text>();
            physiqueTxt = transform.Find("BodyAndAttribute/BodyImAndAni/Image/PhysiqueButton/Text").GetComponent<Text>();
            familyTxt = transform.Find("BodyAndAttribute/BodyImAndAni/Image/FamilyButton/Text").GetComponent<Text>();

            progressBar = transform.Find("ProgressBarAndText/ProgressBar").GetComponent<Slider>();
            progressText = transform.Find("ProgressBarAndText/ProgressBar/ShowText").GetComponent<Text>();
            resetUnmberTxt = transform.Find("ProgressBarAndText/ResetText/Image/Text").GetComponent<Text>();
            resetText = transform.Find("ProgressBarAndText/ResetText/Text").GetComponent<Text>();

            resetBtn = transform.Find("UnderButton/ResetExperience").GetComponent<Button>();
            ResetBtnObj = transform.Find("UnderButton/ResetExperience").gameObject;
            upgradeBtn = transform.Find("UnderButton/UpgradeExpBtn").GetComponent<ButtonLongPress>();
        }
        else
        {
            returnUp = transform.Find("Title/ReturnUpBtn").GetComponent<Button>(); //记载组件

            unusedExperienceText = transform.Find("Title/UnusedExperience").GetComponent<Text>();
            usedAttText = transform.Find("Title/UsedAttribute/Text").GetComponent<Text>();
            bodyCenterTxt = transform.Find("BodyAndAttribute/BodyImAndAni/Garde/Text").GetComponent<Text>();

            powerBtn = transform.Find("BodyAndAttribute/PowerButton").GetComponent<Button>();
            wisdomBtn = transform.Find("BodyAndAttribute/WisdomButton").GetComponent<Button>();
            physiqueBtn = transform.Find("BodyAndAttribute/PhysiqueButton").GetComponent<Button>();
            familyBtn = transform.Find("BodyAndAttribute/FamilyButton").GetComponent<Button>();

            powerObj = transform.Find("BodyAndAttribute/PowerButton").gameObject;
            wisdomObj = transform.Find("BodyAndAttribute/WisdomButton").gameObject;
            physiqueObj = transform.Find("BodyAndAttribute/PhysiqueButton").gameObject;
            familyObj = transform.Find("BodyAndAttribute/FamilyButton").gameObject;

            powerTxt = transform.Find("BodyAndAttribute/PowerButton/Text").GetComponent<Text>();
            wisdomTxt = transform.Find("BodyAndAttribute/WisdomButton/Text").GetComponent<Text>();
            physiqueTxt = transform.Find("BodyAndAttribute/PhysiqueButton/Text").GetComponent<Text>();
            familyTxt = transform.Find("BodyAndAttribute/FamilyButton/Text").GetComponent<Text>();

            progressBar = transform.Find("ProgressBarAndText/ProgressBar").GetComponent<Slider>();
            progressText = transform.Find("ProgressBarAndText/ProgressBar/ShowText").GetComponent<Text>();
            resetUnmberTxt = transform.Find("ProgressBarAndText/ResetText/Image/Text").GetComponent<Text>();
            resetText = transform.Find("ProgressBarAndText/ResetText/Text").GetComponent<Text>();

            resetBtn = transform.Find("UnderButton/ResetExperience").GetComponent<Button>();
            ResetBtnObj = transform.Find("UnderButton/ResetExperience").gameObject;
            soulAttBtn = transform.Find("UnderButton/SoulAttBtn").GetComponent<Button>();
            upgradeBtn = transform.Find("UnderButton/UpgradeExpBtn").GetComponent<ButtonLongPress>();
            award = transform.Find("Award").gameObject;
            AwardAdvObj = transform.Find("AwardAdv").gameObject;
        }


        // The pool on this same object supplies the sprites that ExperienceFly sends toward the
        // progress bar.
        attPool = transform.GetComponent<AttAniPool>();
    }

    /// <summary>
    /// 按钮点击事件
    /// </summary>
    private void ButtonClick()
    {
        // Listeners are added once, in Start, so they are not doubled when the panel is
        // re-enabled.
        returnUp.onClick.AddListener(ReturnUp); //返回按钮点击事件
        powerBtn.onClick.AddListener(PowerBtn); //力量加点按钮点击事件
        wisdomBtn.onClick.AddListener(WisdomBtn);
        physiqueBtn.onClick.AddListener(PhySiqueBtn);
        familyBtn.onClick.AddListener(FamilyBtn); //气运加点按钮点击事件
        resetBtn.onClick.AddListener(ResetBtn);
        if (!GameMgr.Instance.IsNewFantasyWorldScene())
        {
            soulAttBtn.onClick.AddListener(SoulAttribute); //灵魂天赋按钮点击事件
        }

        // ButtonLongPress exposes a plain click and a long-press event. The click runs a single
        // upgrade step, and the long press starts the second absorb effect.
        upgradeBtn.onClick.AddListener(UpgradeBtn); //突破升级按钮点击事件
        upgradeBtn.onLongPress.AddListener(BodyBlingTwo); //长按特效事件函数


        // AwardAdvObj is bound only in the non-fantasy layout, so these listeners are registered
        // only there.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            return;
        }
        AwardAdvObj.transform.Find("AwardAdvBg/BtnYes").GetComponent<Button>().onClick.AddListener(() =>
        { //机缘广告面板的是按钮点击事件
            // adType must be set before the ad is requested, because AwardAdvCallBack acts only
            // when it is 2.
            adType = 2;
            ADMgr.Instance.LoadRewardVideoAd("YOUR_REWARD_VIDEO_AD_ID");

        });
        AwardAdvObj.transform.Find("AwardAdvBg/BtnNo").GetComponent<Button>().onClick.AddListener(() =>
        {  //机缘广告面板的否按钮点击事件
            AwardAdvObj.gameObject.SetActive(false);

        });
    }
    /// <summary>
    /// 返回按钮点击方法
    /// </summary>
    private void ReturnUp()
    {
        // The panel's audio sources sit under its grandparent, in "Audio".
        transform.parent.parent.Find("Audio/BackOrTanleAudio").GetComponent<AudioSource>().Play();
        GameMgr.Instance.CloseExperiencePage();
    }
    /// <summary>
    /// 力量加点
    /// </summary>
    private void PowerBtn()
    {
        // One unspent point moves into power, so the total, and with it the level from
        // LevelAndPoint, stays the same. With no points left, only the sound and the save happen.
        if (playerSaveData_m.attribute > 0)
        {
            playerSaveData_m.attribute--;
            playerSaveData_m.powerAtt++;
        }
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play(); //音效
        LocalDataMgr.Instance.SavePlayerData(playerSaveData_m); //存储玩家数据
    }
    /// <summary>
    /// 智慧加点
    /// </summary>
    private void WisdomBtn()
    {
        // Same transfer as PowerBtn, into wisdomAtt.
        if (playerSaveData_m.attribute > 0)
        {
            playerSaveData_m.attribute--;
            playerSaveData_m.wisdomAtt++;
        }
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play(); //音效
        LocalDataMgr.Instance.SavePlayerData(playerSaveData_m); //存储玩家数据
    }
    /// <summary>
    /// 体魄加点
    /// </summary>
    private void PhySiqueBtn()
    {
        // Same transfer as PowerBtn, into physiqueAtt.
        if (playerSaveData_m.attribute > 0)
        {
            playerSaveData_m.attribute--;
            playerSaveData_m.physiqueAtt++;
        }
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play(); //音效
        LocalDataMgr.Instance.SavePlayerData(playerSaveData_m); //存储玩家数据
    }
    /// <summary>
    /// 气运加点
    /// </summary>
    private void FamilyBtn()
    {
        // Same transfer as PowerBtn, into familyAtt.
        if (playerSaveData_m.attribute > 0)
        {
            playerSaveData_m.attribute--;
            playerSaveData_m.familyAtt++;
        }
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play(); //音效
        LocalDataMgr.Instance.SavePlayerData(playerSaveData_m); //存储玩家数据
    }
    /// <summary>
    /// 重置加点
    /// </summary>
    private void ResetBtn()
    {
        transform.parent.parent.Find("Audio/UpProperty").GetComponent<AudioSource>().Play(); //音效

        // With a reset available, every spent point returns to the pool. For example, attribute 2,
        // power 5, wisdom 1, physique 0 and family 2 become attribute 10 with all stats at 0, and
        // the level total is unchanged.
        if (playerSaveData_m.resetUnmber > 0) //有重置次数
        {
            playerSaveData_m.resetUnmber--; //重置次数-1
            playerSaveData_m.attribute = playerSaveData_m.attribute + playerSaveData_m.powerAtt
                + playerSaveData_m.wisdomAtt + playerSaveData_m.physiqueAtt + playerSaveData_m.familyAtt; //总点数等于之前的总点数加已加点属性值
            playerSaveData_m.powerAtt = 0; //力量置零
            playerSaveData_m.wisdomAtt = 0; //智慧置零
            playerSaveData_m.physiqueAtt = 0; //体魄置零
            playerSaveData_m.familyAtt = 0; //气运置零
            // The reset moment is stored as local time text, in the format of the current culture.
            playerSaveData_m.unUsedTime = System.DateTime.Now.ToString();
            LocalDataMgr.Instance.SavePlayerData(playerSaveData_m); //存储玩家数据
        }
        else //无重置次数
        {
            Debug.Log("播放激励广告");
            // Without a reset left, a rewarded video is requested, and any new reset is granted
            // later by ResetAdvCallBack when adType is 1.
            adType = 1;
            ADMgr.Instance.LoadRewardVideoAd("YOUR_REWARD_VIDEO_AD_ID");
            if (ADMgr.Instance.isOk)
            {
                playerSaveData_m.resetUnmber = 0; //广告回调没成功返回false标记重置次数
                ADMgr.Instance.isOk = false;
            }
        }
    }

    /// <summary>
    /// Shows a red message for 1.5 s through GameMgr and then closes it.
    /// </summary>
    IEnumerator ShowMsg(string str)
    {
        GameMgr.Instance.ShowQuitText(str, Color.red, 24, 400, 1f);
        yield return new WaitForSeconds(1.5f);
        GameMgr.Instance.CloseQuitText();
    }

    /// <summary>
    /// 广告回调
    /// </summary>
    /// <param name="isOk"></param>
    private void ResetAdvCallBack(bool isOk)
    {
        Debug.Log("回调value：" + isOk.ToString());
        // A failed reset ad sets the reset count to 0. A result for another ad (adType not 1)
        // leaves the count alone.
        if (isOk && adType == 1) //成功播放广告了
        {
            // On success the work is handed to UnityMainThread.Execute, while the failure branch
            // below writes resetUnmber directly.
            UnityMainThread.Execute(() =>
            {
                Dictionary<string, string> parms = new Dictionary<string, string>();
                // The analytics key depends on the build: a test package first, then the fantasy
                // world, then any other world.
                if (GameMgr.Instance.isTestPackage)
                {
                    parms.Add("tapTest", "chongzhi");
                }
                else if (GameMgr.Instance.IsNewFantasyWorldScene())
                {
                    parms.Add("mofa", "chongzhi");
                }
                else
                {
                    parms.Add("xiuxian", "chongzhi");
                }
                // Granting exactly one reset also switches the reset button sprite in SliderRender
                // and lets ResetBtn take the reset branch next time.
                playerSaveData_m.resetUnmber = 1; //标记重置次数
                UmengMgr.Instance.RewardAD(parms);
                UmengMgr.Instance.submit_payment("灵元重置");
            });

        }
        else if (adType == 1)
        { //广告失败了
            playerSaveData_m.resetUnmber = 0; //广告回调没成功返回false标记重置次数
        }
    }

    /// <summary>
    /// Acts only on a successful ad while adType is 2. This is where an ad orb, deferred by its
    /// click handler, is finally paid.
    /// </summary>
    private void AwardAdvCallBack(bool isOk)
    {
        if (isOk && adType == 2) //机缘广告开启成功了
        {
            UnityMainThread.Execute(() =>
            {
                playerSaveData_m.awardFrequency++; //机缘提示框打开次数+1
                Dictionary<string, string> parms = new Dictionary<string, string>();
                //判断是什么世界
                if (GameMgr.Instance.IsNewFantasyWorldScene())
                {
                    parms.Add("mofa", "jiyuan");
                }
                else if (GameMgr.Instance.WHICHWORLD == Utility.WorldType.CultivationWorld)
                {
                    parms.Add("xiuxian", "jiyuan");
                }
                else
                {
                    parms.Add("xiuxian", "jiyuan");
                }
                // Award type 1 makes the burst start from the ad panel rather than from the orb.
                BoomAward(thisGold, jump, 1);
                playerSaveData_m.localAwardNumber--;
                UmengMgr.Instance.submit_payment("机缘");
                // The amount drawn when the orb spawned is queued, and Update then hands it to
                // AwardUpExp.
                awardQueue.Enqueue(thisGoldExp);
                isUpda = true;
                LocalDataMgr.Instance.SavePlayerData(playerSaveData_m);
                AwardAdvObj.gameObject.SetActive(false);
                Destroy(thisGold);
            });
        }
    }

    void OnApplicationFocus(bool focus)
    {
    }
    /// <summary>
    /// 灵魂天赋
    /// </summary>
    private void SoulAttribute()
    {
        // Only logs; the button is wired only in the non-fantasy layout.
        Debug.Log("灵魂天赋按钮方法");
    }


    /// <summary>
    /// 突破升级按钮按下方法
    /// </summary>
    private void UpgradeBtn()
    {
        // Single taps play BodyBling here. During a hold, the onLongPress listener plays
        // BodyBlingTwo instead.
        if (!upgradeBtn.onPress) //如果不是长按
        {
            BodyBling();//身体特效
        }
        transform.parent.parent.Find("Audio/UpLingYuanAudio").GetComponent<AudioSource>().Play(); //音效
        // Each call moves at most 1/50 of the requirement, with integer division. For a
        // requirement of 1000 the step is 20: unExperience 50 becomes 30 and progress rises by 20,
        // while an unExperience of 15, being under 20, moves entirely.
        if (playerSaveData_m.unExperience > 0)//玩家未使用经验值大于零
        {
            if (playerSaveData_m.unExperience < upgradeProgressExp / 50)
            { //既待使用不够进度条的50分之一，这时进度条进度加上待使用，待使用等于0
                int remainingExp = playerSaveData_m.unExperience;
                playerSaveData_m.unExperience -= playerSaveData_m.unExperience;
                playerSaveData_m.useProgressExp += remainingExp;
            }
            else
            { //待使用经验值大于 进度条经验值的1/50，爆单
                playerSaveData_m.unExperience -= upgradeProgressExp / 50; //待使用经验减去1/50
                playerSaveData_m.useProgressExp += upgradeProgressExp / 50; //已使用经验增加1/50
            }

            // Overflow carries into the next level, and at most one level-up happens per call. For
            // example, a requirement of 1000 with progress 990 + 20 gives a level-up with progress
            // 10 toward the new requirement.
            if (playerSaveData_m.useProgressExp >= upgradeProgressExp)
            { //已使用经验大于升级需要的经验
                int beyondExp = playerSaveData_m.useProgressExp - upgradeProgressExp; //余下的需要重新赋值   
                UpdateProgressExp(beyondExp);
            }
        }
        else
        { //经验用尽的逻辑
            // With no unused experience, the call ends before the fly effect and the save.
            return;
        }
        ExperienceFly(); //经验值飘动到进度条
        LocalDataMgr.Instance.SavePlayerData(playerSaveData_m); //存储玩家数据
    }

    /// <summary>
    /// 长按突破升级按钮按
    /// </summary>
    private void UpgradeBtnLongTime()
    {
        // btnTime keeps growing while the button is up, so the first frame of a hold fires at
        // once.
        btnTime += Time.deltaTime;
        if (upgradeBtn.onPress && btnTime > btnInterval)
        { //间隔时间内长按按钮
            UpgradeBtn(); //长按
            btnTime = 0;
        }
    }

    /// <summary>
    /// 文本UI渲染
    /// </summary>
    private void TextRender()
    {
        // The "HK" scene uses the traditional-character variants of these labels.
        if (GameMgr.Instance.scene.name == "HK")
            unusedExperienceText.text = string.Format("靈元：{0}", playerSaveData_m.unExperience);
        else
            unusedExperienceText.text = string.Format("灵元：{0}", playerSaveData_m.unExperience);
        usedAttText.text = string.Format("可用属性点：{0}", playerSaveData_m.attribute);
        bodyCenterTxt.text = string.Format("{0}", playerSaveData_m.level);
        powerTxt.text = string.Format("{0}", playerSaveData_m.powerAtt);
        wisdomTxt.text = string.Format("{0}", playerSaveData_m.wisdomAtt);
        physiqueTxt.text = string.Format("{0}", playerSaveData_m.physiqueAtt);
        familyTxt.text = string.Format("{0}", playerSaveData_m.familyAtt);
        progressText.text = string.Format("{0}/{1}", playerSaveData_m.useProgressExp, upgradeProgressExp);
        if (GameMgr.Instance.scene.name == "HK")
            resetUnmberTxt.text = string.Format("重置次數：{0}/1", playerSaveData_m.resetUnmber);
        else
            resetUnmberTxt.text = string.Format("重置次数：{0}/1", playerSaveData_m.resetUnmber);

        if (GameMgr.Instance.scene.name == "HK")
            resetText.text = "每天只有一次";
        else
            resetText.text = "每天只有一次";
    }

    /// <summary>
    /// 进度条UI渲染
    /// </summary>
    private void SliderRender()
    {
        // The maximum is set before the value because a Slider clamps its value to its range. A
        // smaller old maximum would otherwise cut off the new progress.
        progressBar.maxValue = upgradeProgressExp;
        progressBar.value = playerSaveData_m.useProgressExp;

        // A resetUnmber of exactly 1 shows noTuImResBtn, and any other count shows haveTuImResBtn.
        if (playerSaveData_m.resetUnmber != 1) //重置次数不等于1
        {
            ResetBtnObj.GetComponent<Image>().sprite = haveTuImResBtn;
        }
        else
        {
            ResetBtnObj.GetComponent<Image>().sprite = noTuImResBtn;
        }
    }

    /// <summary>
    /// 更新进度条经验
    /// </summary>
    /// <param name="beyondExp">余下的经验值</param>
    private void UpdateProgressExp(int beyondExp)
    {
        // Level and attribute rise together, which keeps LevelAndPoint's sum equal to level.
        playerSaveData_m.level++; //属性升一级
        playerSaveData_m.attribute++; //可用属性点也加一级
        // The requirement must be read after the increment, since it depends on the new level.
        upgradeProgressExp = Utility.GetAllExperience(playerSaveData_m.level); //重新获取升级经验值
        playerSaveData_m.useProgressExp = beyondExp; //已使用经验赋为余下的经验值   
    }


    /// <summary>
    /// 突破升级特效
    /// </summary>
    private void BodyBling()
    {
        if (!GameMgr.Instance.IsNewFantasyWorldScene())
        {
            // && binds tighter than ||, so this reads: the click state is 0, or else the absorb
            // prefab is inactive and some unused experience remains.
            if (ButtonLongPress.Instence.isOnlyOnClick == 0 || !absorb.activeInHierarchy && playerSaveData_m.unExperience != 0)
            {
                transform.parent.parent.Find("Audio/UpLingYuanAudio").GetComponent<AudioSource>().Play(); //音效
                // The clone is parented under InstantiateAni and placed at that anchor's world
                // position converted into this panel's local space.
                absorbClone = Instantiate(absorb, transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni")
                    .transform); //实例化特效预制体克隆体
                absorbClone.transform.localPosition = ChangePosition(
                    transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni").position); //局部坐标等于身体特效位置转换
            }

            // Once the anchor holds two or more children, the latest tap clone is removed, which
            // limits how many effects stack.
            if (transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni").transform.childCount >= 2)
            {
                Destroy(absorbClone); //释放三十帧那边的
            }
        }
    }

    /// <summary>
    /// 长按突破
    /// </summary>
    private void BodyBlingTwo()
    {
        if (GameMgr.Instance.IsNewFantasyWorldScene())
            return;

        // The effect is spawned only while unused experience remains. The anchor check below
        // removes the tap clone, absorbClone, not this one.
        if (playerSaveData_m.unExperience != 0)
        {
            transform.parent.parent.Find("Audio/UpLingYuanAudio").GetComponent<AudioSource>().Play(); //音效
            absorbCloneTwo = Instantiate(absorb, transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni")
                .transform); //实例化特效预制体克隆体
            absorbCloneTwo.transform.localPosition = ChangePosition(
                transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni").position);

            if (transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni").transform.childCount >= 2)
            {
                Destroy(absorbClone); //释放三十帧那边的
            }
        }
    }

    /// <summary>
    /// 经验飘动
    /// </summary>
    private void ExperienceFly()
    {
        // A pooled sprite is taken. PosLoad must run before its positions are read, because it
        // refills startPos, curvePos, endPos and staPos.
        lingFlyClone = attPool.GetAtt(); //从属性池中提取属性预制体
        PosLoad();
        lingFlyClone.transform.localPosition = staPos;

        // The Bezier script moves the sprite from staPos through curvePos to endPos, all in this
        // panel's local space.
        ExperienceBezierObj lingSouFlyScript = lingFlyClone.GetComponent<ExperienceBezierObj>();
        lingSouFlyScript.starPos = staPos;
        lingSouFlyScript.curvPos = curvePos;
        lingSouFlyScript.enPos = endPos;
    }

    private void PosLoad()
    {
        // The two layouts differ only in where the unused-experience label sits. The control point
        // is the panel's own origin, and the end is the progress text.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            startPos = ChangePosition(transform.Find("UEbox/GameObject/UnusedExperience").transform.position); //起始点
            curvePos = ChangePosition(transform.position); //角坐标
            endPos = ChangePosition(transform.Find("ProgressBarAndText/ProgressBar/ShowText")
                .transform.position); //终点
            staPos = InsStrPos(startPos); //实例化灵魂时的起始位置
        }
        else
        {
            startPos = ChangePosition(transform.Find("Title/UnusedExperience").transform.position); //起始点
            curvePos = ChangePosition(transform.position); //角坐标
            endPos = ChangePosition(transform.Find("ProgressBarAndText/ProgressBar/ShowText")
                .transform.position); //终点
            staPos = InsStrPos(startPos); //实例化灵魂时的起始位置
        }
    }

    /// <summary>
    /// 经验实例化位置
    /// </summary>
    /// <param name="startPos"></param>
    /// <returns></returns>
    private Vector3 InsStrPos(Vector3 startPos)
    {
        // Screen.width / 6 and Screen.height / 20 are integer divisions. On a 1080×1920 screen, x
        // is drawn up to 180 right of the label and y up to 96 below it.
        return new Vector3(
            UnityEngine.Random.Range(startPos.x, startPos.x + Screen.width / 6),
            UnityEngine.Random.Range(startPos.y - Screen.height / 20, startPos.y), startPos.z);
    }

    /// <summary>
    /// 世界坐标转本地坐标
    /// </summary>
    /// <returns></returns>
    private Vector3 ChangePosition(Vector3 worldPosition)
    {
        // Every Bezier point in this class goes through here, so all paths share this panel's
        // local space.
        return transform.InverseTransformPoint(worldPosition);
    }

    /// <summary>
    /// 按钮来回移动
    /// </summary>
    private void MovePoPo()
    {
        // Each stat button moves toward its target and back forever: SetLoops(-1, Yoyo) repeats
        // without end, and the durations differ from 1.2 s to 1.6 s.
        powerObj.transform.DOLocalMove(new Vector3(-260, 140, 0), 1.4f, false)
            .SetLoops(-1, LoopType.Yoyo); //从坐标点来回移动
        wisdomTween = wisdomObj.transform.DOLocalMove(new Vector3(-125, 340, 0), 1.6f, false)
            .SetLoops(-1, LoopType.Yoyo); //从坐标点来回移动
        physiqueTween = physiqueObj.transform.DOLocalMove(new Vector3(125, 300, 0), 1.2f, false)
            .SetLoops(-1, LoopType.Yoyo); //从坐标点来回移动
        familyTween = familyObj.transform.DOLocalMove(new Vector3(260, 120, 0), 1.3f, false)
            .SetLoops(-1, LoopType.Yoyo); //从坐标点来回移动
    }

    /// <summary>
    /// 刷新机缘
    /// </summary>
    private void RefreshAward()
    {
        // The timer runs only while GameMgr's award switch is on. The remaining count is read from
        // GameMgr.Instance.playerSaveData, while orb clicks decrement playerSaveData_m.
        if (GameMgr.Instance.awardSwitch)
        {
            awardTime -= Time.deltaTime; //随机几秒产生奖励
            if (GameMgr.Instance.playerSaveData.localAwardNumber > 0)
            { //奖励按钮产生的次数
                if (awardTime <= 0)
                {
                    RangeAwardLOrR(); //随机产生左右边
                    // The int overload of Random.Range excludes its maximum, so the next gap is 1,
                    // 2 or 3 seconds.
                    awardTime = UnityEngine.Random.Range(1, 4); //1至三秒产生随机数
                }
            }
        }

    }

    /// <summary>
    /// 随机产生左右位置奖励
    /// </summary>
    private void RangeAwardLOrR()
    {
        // Random.Range(0, 2) yields 0 or 1, where 0 spawns from the left.
        int lOrR = UnityEngine.Random.Range(0, 2);  //随机左和右
        // A draw above the threshold gives a plain orb and raises the threshold, which makes an ad
        // orb a little likelier on the next spawn.
        if (UnityEngine.Random.Range(0, 100) > whichAwardNumber)
        {
            if (lOrR == 0)
            { //在左边

                FireAwardBtn(0, awardBtnObj[0], true);
            }
            else
            {//在右边
                FireAwardBtn(0, awardBtnObj[0], false);
            }
            whichAwardNumber++;
        }
        else
        {
            if (lOrR == 0)
            { //在左边

                FireAwardBtn(1, awardBtnObj[1], true);
            }
            else
            {//在右边
                FireAwardBtn(1, awardBtnObj[1], false);
            }
            whichAwardNumber = 1;
        }

    }


    /// <summary>
    /// 发射按钮
    /// </summary>
    /// <param name="awardType">广告或什么都不返回。0为什么都不返回。1为机缘广告</param>
    /// <param name="awardObj">奖励按钮实例化引用</param>
    private void FireAwardBtn(int awardType, GameObject awardObj, bool fromLeft)
    {
        int awardUpExp;
        int awardExp; //奖励的经验
        // The orb is cloned under "Award", which is bound only in the non-fantasy layout.
        GameObject awardBtnObjClone = Instantiate(awardObj, transform.Find("Award")
            .transform); //实例化奖励预制体
        LoadAwardPosition(fromLeft); //载入奖励位置
        awardBtnObjClone.transform.localPosition = startAwardPos; //按钮出生点 
        // For a plain orb with requirement 1000, wAwardPro 10 and level 20, awardExp is 100 + 100
        // = 200. The shown value is drawn from 190 to 209, because the int Range excludes its
        // maximum.
        if (awardType == 0)
        {//什么都不返回
            awardExp = upgradeProgressExp * GameMgr.Instance.awardData.wAwardPro / 100 +
                       playerSaveData_m.level * 5;
            awardUpExp = UnityEngine.Random.Range(awardExp - upgradeProgressExp / 100,
                awardExp + upgradeProgressExp / 100);
        }
        else
        {//广告
            // The share level / (level + gAwardPro) is taken off the requirement. With level 20
            // and gAwardPro 5, it is 20 / 25 = 0.8, giving a fifth of the requirement. The shown
            // value then varies by a tenth of the requirement either way.
            awardExp = (int)(upgradeProgressExp *
                       (1 - (float)playerSaveData_m.level / (playerSaveData_m.level + GameMgr.Instance.awardData.gAwardPro)));
            awardUpExp = UnityEngine.Random.Range(awardExp - upgradeProgressExp / 10,
                awardExp + upgradeProgressExp / 10);
        }

        // The orb shows awardUpExp. That is also the amount queued on click, so the player
        // receives what the orb displays.
        awardBtnObjClone.transform.Find("Text").GetComponent<Text>().text = awardUpExp.ToString(); //设置按钮上展示的文本
        // The clone captures awardType, awardExp and awardUpExp, so each orb pays the values drawn
        // when it spawned.
        awardBtnObjClone.GetComponent<Button>().onClick.AddListener(() =>
        { //奖励按钮点击事件
            // A plain orb pays at once: a burst toward the experience label, an item flash, one
            // less spawn, the amount queued, and a save.
            if (awardType == 0)
            {//什么都不返回
                BoomAward(awardBtnObjClone, jump, awardType);
                InstantiItemEff(awardBtnObjClone);
                playerSaveData_m.localAwardNumber--;
                awardQueue.Enqueue(awardUpExp);
                isUpda = true;
                LocalDataMgr.Instance.SavePlayerData(playerSaveData_m); //记录灵元
                Destroy(awardBtnObjClone);
            }
            else
            {//广告
                // An ad orb stores its amount and object and opens the ad panel. Payment waits for
                // AwardAdvCallBack.
                isUpda = true;
                thisGoldExp = awardUpExp;
                thisGold = awardBtnObjClone;
                Destroy(awardBtnObjClone);
                AwardAdvObj.gameObject.SetActive(true);
            }

        });

        // The orb flies from its side's start point through the shared curve point to the opposite
        // end, as set by LoadAwardPosition.
        AwardExpBezierObj awardBallScript = awardBtnObjClone.GetComponent<AwardExpBezierObj>(); //获取奖励光球脚本
        awardBallScript.starPos = startAwardPos; //初始位置
        awardBallScript.curvPos = curveAwardPos; //角位置
        awardBallScript.enPos = endAwardPos; //终点位置
    }

    /// <summary>
    /// Pays an amount into unExperience in jump installments after a 1 s delay. With 23 and jump 5,
    /// it adds 4 five times, 0.1 s apart, then the remainder 3, for 23 in all.
    /// </summary>
    private IEnumerator AwardUpExp(int awardExp)
    {
        yield return new WaitForSeconds(1f);
        int partExp = awardExp / jump;
        int restExp = awardExp % jump;
        for (int i = 0; i < jump; i++)
        {
            playerSaveData_m.unExperience += partExp;
            yield return new WaitForSeconds(0.1f);
        }

        playerSaveData_m.unExperience += restExp;
    }

    /// <summary>
    /// 读取奖励
    /// </summary>
    /// <param name="fromLeft"></param>
    private void LoadAwardPosition(bool fromLeft)
    {
        //起点位置
        if (fromLeft)
        {
            // A left start pairs with the right end and a right start with the left end, so every
            // orb crosses the panel. "Lift" is the node name as it stands.
            startAwardPos = ChangePosition(transform.Find("Award/StartPositionLift").transform.position);
        }
        else
        {
            startAwardPos = ChangePosition(transform.Find("Award/StartPositionRight").transform.position);
        }

        //角点位置
        curveAwardPos = ChangePosition(transform.Find("Award/CurvePosition").transform.position);

        //终点位置
        if (fromLeft)
        {
            endAwardPos = ChangePosition(transform.Find("Award/EndPositionRight").transform.position);
        }
        else
        {
            endAwardPos = ChangePosition(transform.Find("Award/EndPositionLift").transform.position);
        }
    }

    /// <summary>
    /// 金币爆炸
    /// </summary>
    /// <param name="awardClonePosObj">奖励克隆体的位置</param>
    private void BoomAward(GameObject awardClonePosObj, int orbCount, int awardType)
    {
        // orbCount burst orbs are spawned from JyPrefab, and each is removed after 1.2 s whatever
        // its progress.
        for (int i = 0; i < orbCount; i++)
        {
            GameObject instantiateObj = Instantiate(JyPrefab, transform);
            // A trail time of 0 keeps the trail from drawing.
            instantiateObj.transform.Find("Trail").transform.GetComponent<TrailRenderer>().time = 0;
            // Award type 0 starts the burst at the clicked orb, and any other type starts it at
            // the ad panel.
            if (awardType == 0)
            {
                LoadBoomPos(awardClonePosObj);
            }
            else
            {
                LoadBoomAdvPos(awardClonePosObj);
            }

            // The clone is placed at startPos, which is the value PosLoad last set, while its
            // Bezier start is startBoomPos.
            instantiateObj.transform.localPosition = startPos;

            ExperienceBezierObj jyObjScript = instantiateObj.GetComponent<ExperienceBezierObj>();
            jyObjScript.starPos = startBoomPos;
            jyObjScript.curvPos = curveBoomPos;
            jyObjScript.enPos = endBoomPos;
            Destroy(instantiateObj, 1.2f);
        }
    }

    /// <summary>
    /// 读取金币加载位置
    /// </summary>
    /// <param name="awardClonePosObj"></param>
    private void LoadBoomPos(GameObject awardClonePosObj)
    {
        startBoomPos = ChangePosition(awardClonePosObj.transform.position); //实例化奖励位置
        curveBoomPos = ChangePosition(transform.Find("Award/CurvePosition").transform.position); //角点位置
        // Both burst variants end at "Title/UnusedExperience", a node that exists only in the
        // non-fantasy layout.
        endBoomPos = ChangePosition(transform.Find("Title/UnusedExperience").transform.position); //终点位置
    }
    private void LoadBoomAdvPos(GameObject awardClonePosObj)
    {
        // An ad burst starts from the ad panel because the orb itself is gone by the time the ad
        // returns.
        startBoomPos = ChangePosition(AwardAdvObj.transform.position); //实例化奖励位置
        curveBoomPos = ChangePosition(transform.Find("Award/CurvePosition").transform.position); //角点位置
        endBoomPos = ChangePosition(transform.Find("Title/UnusedExperience").transform.position); //终点位置
    }
    /// <summary>
    /// 实例化丹、仙果、奶奶小人到爆炸闪光特效
    /// </summary>
    /// <param name="awardClone">克隆丹、仙果、奶奶小人所在的奖励</param>
    public void InstantiItemEff(GameObject awardClone)
    {
        // The flash appears at the orb's world position, parented to this panel, and is removed
        // after 0.6 s.
        GameObject effectClone =
            Instantiate(itemEffect, awardClone.transform.position, Quaternion.identity, transform); //实例化
        Destroy(effectClone, 0.6f); //释放
    }
}
