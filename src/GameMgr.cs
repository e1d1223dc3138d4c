/*
 * Acts as the scene's singleton hub for the game's front end. Awake stores the instance, picks the
 * policy texts by scene, finds the banner, interstitial, quit-text and error UI under this object,
 * and creates a GameSystem. Start then sets the Advice state. Each frame, Update polls Escape for
 * a two-press quit and re-applies page visibility for _gameStates. ChangeWorld either fixes or
 * randomly picks a world and sets the ID, path, play data and talent resource that LoadNextData
 * later hands to ThreadAgl. The remaining methods roll ad probabilities, open notices and error
 * dialogs, and slide short messages.
 */
using Common;
using DG.Tweening;
using LitJson;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class GameMgr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no check for an existing instance, so Instance is null before Awake runs
    /// and afterwards returns the most recently awakened GameMgr.
    /// </summary>
    private static GameMgr Inst;

    public static GameMgr Instance
    {
        get
        {
            return Inst;
        }
    }

    #region 政策选项
    /// <summary>
    /// 开启实名验证弹窗
    /// </summary>
    public bool RealNameCtrl;
    /// <summary>
    /// 无广告免更新可删档包
    /// </summary>
    public bool NoAdPackage;
    /// <summary>
    /// 可删档测试包
    /// </summary>
    public bool isTestPackage;
    /// <summary>
    /// 无广告存档云包
    /// </summary>
    public bool BaiBao;
    /// <summary>
    /// 旧版的政策弹窗
    /// </summary>
    public bool OldPackage;
    /// <summary>
    /// 新手玩家
    /// </summary>
    public bool isNewPlayer;
    #endregion

    #region 政策弹窗UI
    /// <summary>
    /// 未成年人保护政策
    /// </summary>
    private TextAsset TxtYinSiZhengCeDy;
    /// <summary>
    /// Read-only accessors over the policy text assets; Awake chooses which assets to load by
    /// scene, so both are null until it has run.
    /// </summary>
    public TextAsset GetTxtYinSiZhengCeDy
    {
        get
        {
            return TxtYinSiZhengCeDy;
        }
    }
    /// <summary>
    /// 个人信息保护政策
    /// </summary>
    private TextAsset TxtYinSiZhengCeMMY;
    public TextAsset GetTxtYinSiZhengCeMMY
    {
        get
        {
            return TxtYinSiZhengCeMMY;
        }
    }
    #endregion

    #region 横幅&插屏
    [HideInInspector]
    public UmengUpdata umengUpdata;

    [HideInInspector]
    public GameObject _nativeBanner;

    [HideInInspector]
    public GameObject _nativeInter;
    #endregion

    #region 配置数据
    /// <summary>
    /// 本地玩家数据
    /// </summary>
    [HideInInspector]
    public PlayerSaveData playerSaveData;
    /// <summary>
    /// 本地玩家数据
    /// </summary>
    [HideInInspector]
    public FriendsSaveData friendsSaveData;
    /// <summary>
    /// 游戏系统
    /// </summary>
    [HideInInspector]
    public GameSystem _gameSystem;
    /// <summary>
    /// 游戏场景
    /// </summary>
    [HideInInspector]
    public Utility.GameStates _gameStates;

    /// <summary>
    /// When true, LoadNextData reads the bundled file named by WORLDPATH instead of using
    /// WORLDPLAYDATA.
    /// </summary>
    [HideInInspector]
    public bool HttpError;
    #endregion

    #region   天赋选择系统
    /// <summary>
    /// 游戏视图
    /// </summary>
    public GameObject[] GamePage;
    /// <summary>
    /// 天赋图标
    /// </summary>
    public Sprite[] TalentIcon;
    /// <summary>
    /// 天赋提示
    /// </summary>
    public GameObject TalentTips;

    public int AllList;

    //总共的ID数目
    [HideInInspector]
    public int WorldIndex;
    //即将加载的Index
    [HideInInspector]
    public int comingIndex;
    #endregion
    #region 游戏弹窗

    /// <summary>
    /// 时钟动画
    /// </summary>
    public GameObject Stopwatch;

    /// <summary>
    /// 对话框
    /// </summary>
    public GameObject Modal;


    public GameObject Modal_F;

    public GameObject HuManWin;

    public GameObject HuManLose;

    //退出游戏
    private GameObject _quitText;

    private Vector3 _pos;

    #endregion

    #region 获取上报

    [HideInInspector]
    public string IsBanner;

    [HideInInspector]
    public string IsRealName;

    [HideInInspector]
    public string DeviceId;

    [HideInInspector]
    public string IsQQGroup;

    [HideInInspector]
    public string QQUrl;

    [HideInInspector]
    public float Chiping;
    /// <summary>
    /// Threshold that ShowInterVideo compares its random roll against.
    /// </summary>
    [HideInInspector]
    public float Shiping;
    #endregion

    #region 其他
    /// <summary>
    /// qiehuan and jiesuan are the thresholds ByChipingLerp compares its roll against in its two
    /// cases, and guanbi is passed through as the second argument of LoadInterImage.
    /// </summary>
    [HideInInspector]
    public float qiehuan;
    [HideInInspector]
    public float jiesuan;
    [HideInInspector]
    public float guanbi;
    /// <summary>
    /// 判断是加载场景还是直接进入游戏场景 0 1
    /// </summary>
    [HideInInspector]
    public int IsResart;

    [HideInInspector]
    public GameObject PlayingObj;
    //局部领悟天赋
    [HideInInspector]
    public int RoleTalent;

    public int RoleSSRTalent;
    #endregion

    #region 功能添加
    public bool isOpen;
    public GameObject HeadAnim;
    #endregion

    #region 切换游戏资源

    //加载场景数据
    public int WORLDID;
    [HideInInspector]
    public string WORLDPATH;
    [HideInInspector]
    public string WORLDPLAYDATA;

    [HideInInspector]
    public string MagicWorldData;

    [HideInInspector]
    public string XiuxianWorldDara;

    [HideInInspector]
    public bool ShowBanner = true;
    [HideInInspector]
    public bool IOSIsUpdateShowBanner;

    [HideInInspector]
    public Scene scene;
    /// <summary>
    /// Checks the scene captured in Awake, not the scene active now, so the answer reflects the
    /// scene that was active when Awake ran.
    /// </summary>
    public bool IsNewFantasyWorldScene()
    {
        if (scene.name == "NewFantasyWorld")
        {
            return true;
        }
        return false;
    }

    [HideInInspector]
    private string res;
    /// <summary>
    /// ChangeWorld copies GetMagicRes or GetXiuXianRes into this field and passes it to
    /// ScreenLoaclTalent.ReturnList, so the per-world resources should be assigned before
    /// ChangeWorld is called.
    /// </summary>
    public string GetRes
    {
        get
        {
            return res;
        }
        set
        {
            res = value;
        }
    }

    private string MagicRes;
    public string GetMagicRes
    {
        get
        {
            return MagicRes;
        }
        set
        {
            MagicRes = value;
        }
    }

    private string XiuXianRes;
    public string GetXiuXianRes
    {
        get
        {
            return XiuXianRes;
        }
        set
        {
            XiuXianRes = value;
        }
    }
    #endregion

    #region 广告加载动画
    public GameObject adLoading;
    #endregion

    #region 随机切换修仙魔法世界

    /// <summary>
    /// worldId and worldPath are parallel lists, because ChangeWorld uses one index into both;
    /// entry i of each must describe the same world, and the two lists must stay the same length.
    /// </summary>
    [HideInInspector]
    public List<int> worldId = new List<int>()
    {
        {Utility.MAGICWORLD },{Utility.XIUXIANWORLD }
    };
    [HideInInspector]
    public List<string> worldPath = new List<string>()
    {
        {"Magic.dat" },{"Xiuxian.dat" }
    };
    [HideInInspector]
    public bool awardSwitch;
    [HideInInspector]
    public RedEnvelopeRainSaveData awardData;

    [HideInInspector]
    public ChoseWorldSaveData choseWorldData;
    /// <summary>
    /// 选择世界
    /// </summary>
    [HideInInspector]
    public GameObject choseWorldObj;

    [HideInInspector]
    public int WHICHWORLD;
    /// <summary>
    /// Chooses a world index, then sets WORLDID, WORLDPATH and WORLDPLAYDATA from it, empties
    /// TalentList.talentList, and passes the selected talent resource to
    /// ScreenLoaclTalent.ReturnList. Index 0 pairs with MagicWorldData and GetMagicRes; any other
    /// index uses the Xiuxian data and resource.
    /// </summary>
    public void ChangeWorld()
    {
        int worldIndex;
        if (IsNewFantasyWorldScene())
        {
            // In the NewFantasyWorld scene the magic world is always used, with no random roll.
            worldIndex = 0;
            GetRes = GetMagicRes;
        }
        else
        {
            // Random.Range with int arguments excludes the upper bound, so with two worlds
            // worldIndex is 0 or 1.
            worldIndex = UnityEngine.Random.Range(0, worldId.Count);
            if (worldIndex == 0)
            {
                GetRes = GetMagicRes;
            }
            else
            {
                GetRes = GetXiuXianRes;
            }

            Debug.Log("随机世界：" + worldIndex);
        }
        Instance.WORLDID = worldId[worldIndex];
        Instance.WORLDPATH = worldPath[worldIndex];
        // Cleared before the new world's resource is passed on, so talent entries left from a
        // previously chosen world are dropped.
        TalentList.talentList.Clear();
        if (worldIndex == 0)
        {
            Instance.WORLDPLAYDATA = Instance.MagicWorldData;
            ScreenLoaclTalent.ReturnList(Instance.res);
        }
        else
        {
            Instance.WORLDPLAYDATA = Instance.XiuxianWorldDara;
            ScreenLoaclTalent.ReturnList(Instance.res);
        }
    }

    [HideInInspector]
    public List<TalentData> CurXiuTalentsList = new List<TalentData>();
    [HideInInspector]
    public List<TalentData> CurMagTalentsList = new List<TalentData>();

    /// <summary>
    /// Starts ThreadAgl on the current world's data. After an HTTP failure it reads the bundled
    /// file at WORLDPATH and passes that file's text. Otherwise it records the size of
    /// WORLDPLAYDATA on the GameSystem and passes WORLDPLAYDATA itself. ChangeWorld sets both
    /// fields together, so calling it first keeps them on the same world.
    /// </summary>
    public void LoadNextData()
    {
        double dataSize;
        string data;
        if (Instance.HttpError)
        {
            LocalDataMgr.Instance.ReadStreamingAssetsData(Instance.WORLDPATH, out dataSize, out data);
            ThreadAgl.StartThrAgl(data);
            return;
        }

        double realSize = LocalDataMgr.Instance.GetDataSizeNow(Instance.WORLDPLAYDATA);
        // Only this network path updates xiuXianDataSize; the local-file branch leaves it
        // unchanged.
        Instance._gameSystem.xiuXianDataSize = realSize.ToString();
        ThreadAgl.StartThrAgl(Instance.WORLDPLAYDATA);
    }

    #endregion

    #region 上领悟天赋
    [HideInInspector]
    public bool jiyuanTips;
    #endregion 

    #region 公告

    [HideInInspector]
    public int AdType;

    [HideInInspector]
    public List<string> DeadIdList = new List<string>();


    private string Notice = "";

    public string GetNotice
    {
        set
        {
            if (Notice != value)
            {
                Notice = value;
            }
        }
        get
        {
            return Notice;
        }
    }

    /// <summary>
    /// State for OnDoubleClickQuit: CountDown holds the time of the first Escape press, with 0
    /// meaning no press is pending, and IsTiming marks that the two-second window is open.
    /// </summary>
    private bool IsTiming;
    private float CountDown;
    /// <summary>
    /// OpenNotice looks these up on its first call and caches them for later calls.
    /// </summary>
    private GameObject NoticeBox;
    private Button BtnClose;
    private Text TxtContent;

    #endregion

    /// <summary>
    /// Order matters here. Inst is set early, and scene is captured before IsNewFantasyWorldScene
    /// is used to choose the policy texts and the world-selection panel. _errorObj must already be
    /// assigned in the Inspector, because its ErrorUI is fetched here.
    /// </summary>
    private void Awake()
    {

        Debug.Log(Application.persistentDataPath);

        PadChangeScreen();

        Inst = this;

        ShowBanner = true;

        #region 判断政策
        scene = SceneManager.GetActiveScene();
        // NoAdPackage becomes true only when the stored preference equals that exact value; any
        // other value, or a missing key, leaves the Inspector setting as it is.
        if (PlayerPrefs.HasKey("NoAdPackage") && PlayerPrefs.GetInt("NoAdPackage") == 64)
        {
            NoAdPackage = true;
        }

        if (IsNewFantasyWorldScene())
        {
            TxtYinSiZhengCeDy = Resources.Load<TextAsset>("dy_Mf");
            TxtYinSiZhengCeMMY = Resources.Load<TextAsset>("mmy");
        }
        else
        {
            TxtYinSiZhengCeDy = Resources.Load<TextAsset>("dy");
            TxtYinSiZhengCeMMY = Resources.Load<TextAsset>("mmy");
        }

        #endregion

        #region 添加网络事件和挂机超时弹窗
        // These are fixed child paths under this object. If one is renamed, Transform.Find returns
        // null, and the chained gameObject or GetComponent access then throws during Awake.
        _nativeBanner = transform.Find("Canvas/NativeBanner").gameObject;
        _nativeBanner.transform.Find("Ctrl/Close")
            .GetComponent<Button>().onClick.AddListener(() =>
            {
                _nativeBanner.SetActive(false);
            });
        _nativeInter = transform.Find("Canvas/NativeInter").gameObject;
        _nativeInter.transform.Find("Image/Ctrl/Close")
            .GetComponent<Button>().onClick.AddListener(() =>
            {
                _nativeInter.SetActive(false);
            });

        _nativeInter.transform.Find("Image/Ctrl/Click")
            .GetComponent<Button>().onClick.AddListener(() =>
            {

            });

        _gameSystem = new GameSystem();
        _quitText = transform.Find("Canvas/QuitText").gameObject;
        // Resting local position of the quit text; ShowQuitText raises the text relative to it,
        // and CloseQuitText moves it back here.
        _pos = _quitText.gameObject.transform.localPosition;

        _quitText = transform.Find("Canvas/QuitText").gameObject;
        _pos = _quitText.gameObject.transform.localPosition;

        // OpenErrorUI depends on this cached component.
        _errorUI = _errorObj.GetComponent<ErrorUI>();

        Debug.Log("进入完成");
        #endregion


        #region 选择世界
        // Outside the NewFantasyWorld scene the panel is looked up; in that scene choseWorldObj
        // stays unassigned.
        if (!IsNewFantasyWorldScene())
        {
            choseWorldObj = transform.Find("Canvas/LoginPage/ChoseWorldBg").gameObject;
        }
        #endregion
    }
    /// <summary>
    /// A height-to-width ratio under 1.5 is treated as a tablet. A 1536x2048 portrait screen gives
    /// 1.33, so the main camera is narrowed to the middle 40% of the width (x from 0.3 to 0.7). A
    /// 1080x1920 phone gives 1.78 and is left untouched.
    /// </summary>
    private void PadChangeScreen()
    {
        //pad屏幕和游戏界面不匹配问题代码
        if (Screen.height * 1f / Screen.width < 1.5f)//当为pad时
        {
            Camera.main.rect = new Rect(0.3f, 0, 0.4f, 1f);
        }
    }

    /// <summary>
    /// Sets the starting state to Advice, which the next Update turns into showing only
    /// GamePage[0].
    /// </summary>
    private void Start()
    {
        UmengMgr.Instance.ProfileSignIn();

        #region 事件注册
        Application.runInBackground = true;

        _gameStates = Utility.GameStates.Advice;

        DeviceId = SystemInfo.deviceUniqueIdentifier;

        UmengMgr.Instance.Register();

        #endregion

    }

    /// <summary>
    /// Paired with the unsubscription in OnDisable, so a disabled or destroyed manager stops
    /// receiving RewardError events.
    /// </summary>
    private void OnEnable()
    {
        EventSystems.RewardError += RewardErrorCallback;
    }
    private void OnDisable()
    {
        EventSystems.RewardError -= RewardErrorCallback;
    }

    /// <summary>
    /// The close button wired in Awake hides the panel again.
    /// </summary>
    public void ShowNativeBanner(int _pos)
    {
        //广告加载失败，则显示自绘广告
        _nativeBanner.SetActive(true);
    }

    public void ShowNativeInter()
    {

    }

    #region 自绘银行横幅广告提示框
    /// <summary>
    /// Posts GetSystemInfoData.infoData to Utility.Uservisitors and ignores the result;
    /// SystemInfoDataFunc calls Init first so the data is filled in.
    /// </summary>
    public void PostSystemInfo()
    {
        HttpRequest.Instance.HttpPost<SystemInfoData>(Utility.Uservisitors, GetSystemInfoData.infoData, "POST", (isOk, res) =>
        {
        });
    }


    #endregion


    /// <summary>
    /// GameStates runs every frame, so a change to _gameStates takes effect on the next frame. Any
    /// of GamePage[0] to GamePage[5] toggled by other code is reset to match the state.
    /// </summary>
    private void Update()
    {
        OnDoubleClickQuit();
        GameStates(_gameStates);
    }


    #region 事件
    /// <summary>
    /// Fades the tip in over 0.5 s. The one-second wait starts at the same time as the fade, so the
    /// tip stays fully visible for about 0.5 s before it fades out over 0.5 s.
    /// </summary>
    IEnumerator TalentShow()
    {
        Instance.TalentTips.GetComponent<Image>().DOFade(1f, 0.5f);
        yield return new WaitForSeconds(1);
        Instance.TalentTips.GetComponent<Image>().DOFade(0, 0.5f);
    }
    //关闭横幅
    public void HibeNativeBanner()
    {
        _nativeBanner.SetActive(false);
    }

    #endregion


    /// <summary>
    /// Any return of focus hides adLoading, whatever was showing while the app was in the
    /// background.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            Instance.adLoading.SetActive(false);
        }
    }

    private void OnApplicationQuit()
    {
        UmengMgr.Instance.ProfileSignOff();
    }
    /// <summary>
    /// Each state shows exactly one of GamePage[0] to GamePage[5] and hides the other five, in the
    /// order Advice, Loading, Start, Talent, Property, Playing. GamePage must hold at least six
    /// entries, and GamePage[6] is left alone. A state not listed leaves the pages unchanged.
    /// </summary>
    private void GameStates(Utility.GameStates gameStates)
    {
        switch (gameStates)
        {
            case Utility.GameStates.Advice:
                {
                    GamePage[0].SetActive(true);
                    GamePage[1].SetActive(false);
                    GamePage[2].SetActive(false);
                    GamePage[3].SetActive(false);
                    GamePage[4].SetActive(false);
                    GamePage[5].SetActive(false);
                }
                break;
            case Utility.GameStates.Loading:
                {
                    GamePage[0].SetActive(false);
                    GamePage[1].SetActive(true);
                    GamePage[2].SetActive(false);
                    GamePage[3].SetActive(false);
                    GamePage[4].SetActive(false);
                    GamePage[5].SetActive(false);
                }
                break;
            case Utility.GameStates.Start:
                {
                    GamePage[0].SetActive(false);
                    GamePage[1].SetActive(false);
                    GamePage[2].SetActive(true);
                    GamePage[3].SetActive(false);
                    GamePage[4].SetActive(false);
                    GamePage[5].SetActive(false);
                }
                break;
            case Utility.GameStates.Talent:
                {
                    GamePage[0].SetActive(false);
                    GamePage[1].SetActive(false);
                    GamePage[2].SetActive(false);
                    GamePage[3].SetActive(true);
                    GamePage[4].SetActive(false);
                    GamePage[5].SetActive(false);
                }
                break;
            case Utility.GameStates.Property:
                {
                    GamePage[0].SetActive(false);
                    GamePage[1].SetActive(false);
                    GamePage[2].SetActive(false);
                    GamePage[3].SetActive(false);
                    GamePage[4].SetActive(true);
                    GamePage[5].SetActive(false);
                }
                break;
            case Utility.GameStates.Playing:
                {
                    GamePage[0].SetActive(false);
                    GamePage[1].SetActive(false);
                    GamePage[2].SetActive(false);
                    GamePage[3].SetActive(false);
                    GamePage[4].SetActive(false);
                    GamePage[5].SetActive(true);
                }
                break;
        }
    }

    public void OpenTalentTips()
    {
        StartCoroutine(TalentShow());
    }

    /// <summary>
    /// 监听双击退出游戏
    /// </summary>
    private void OnDoubleClickQuit()
    {
        // The first Escape press stores its time. A second press within two seconds quits directly
        // in the no-ad package, or goes through ADMgr.ExitGame otherwise. For example, presses at
        // 10.0 s and 11.5 s quit. Presses at 10.0 s and 12.5 s do not, because the check below
        // reset CountDown to 0 just after 12.0 s.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (CountDown == 0)
            {
                CountDown = Time.time;
                IsTiming = true;
            }
            else
            {
                if (Instance.NoAdPackage == true)
                {
                    Debug.Log("NoAdPackage");
                    Application.Quit();
                    return;
                }
                else
                {
                    ADMgr.Instance.ExitGame();
                }
            }
        }
        // Closes the window once more than two seconds have passed since the first press.
        if (IsTiming && Time.time - CountDown > 2)
        {
            CountDown = 0;
            IsTiming = false;
        }

    }

    /// <summary>
    /// 实例化对话框
    /// </summary>
    /// <returns>返回对话框UI脚本</returns>
    public ModlUI CreateMoeal()
    {
        // Both dialog prefabs are parented to this object's child at index 2, so the sibling order
        // under GameMgr must keep the intended container at that position.
        if(IsNewFantasyWorldScene())
        {
            return Instantiate(Modal_F, transform.GetChild(2).transform).GetComponent<ModlUI>();
        }
        return Instantiate(Modal, transform.GetChild(2).transform).GetComponent<ModlUI>();
    }

    public void OpenExperiencePage()
    {
        // GamePage[6] lies outside the six pages that GameStates toggles, so it can overlay any
        // state until it is closed.
        GamePage[6].SetActive(true);
    }

    public void CloseExperiencePage()
    {
        GamePage[6].SetActive(false);
    }

    /// <summary>
    /// Sets the message, colour and size, then slides the text up by offsetY from its resting y
    /// over speed seconds. Because speed is a duration, larger values move more slowly.
    /// CloseQuitText is scheduled 1.5 s later and slides the text back over 1 s.
    /// </summary>
    public void ShowQuitText(string str, Color color, int fontSize = 24, float offsetY = 100, float speed = 1)
    {
        _quitText.transform.GetComponent<Text>().text = str;
        _quitText.transform.GetComponent<Text>().color = color;
        _quitText.transform.GetComponent<Text>().fontSize = fontSize;
        _quitText.transform.DOLocalMove(new Vector3(0, _pos.y + offsetY, 0), speed);
        // Invoke looks the method up by name, so this string must match CloseQuitText exactly.
        Invoke("CloseQuitText", 1.5f);
    }

    public void CloseQuitText()
    {
        _quitText.transform.DOLocalMove(new Vector3(0, _pos.y, 0), 1);
    }

    /// <summary>
    /// 获取上报数据
    /// </summary>

    public void SystemInfoDataFunc()
    {
        // Init must run before PostSystemInfo so the post sends populated fields; the JSON log
        // shows exactly what is sent.
        GetSystemInfoData.Init();
        Debug.Log(JsonMapper.ToJson(GetSystemInfoData.infoData));
        PostSystemInfo();
    }

    public void ShowInter(float time)
    {

    }

    public void ShowInterVideo()
    {
        // Random.Range(0, 10) is an int from 0 to 9, so the roll is 0.0–0.9 in steps of 0.1. A
        // Shiping of 0.3 shows the ad 3 times in 10, and 0 never shows it.
        if (UnityEngine.Random.Range(0, 10) * 0.1f < Shiping)
        {
            ADMgr.Instance.LoadInterVideo("YOUR_INTER_VIDEO_AD_ID");
        }
    }


    /// <summary>
    /// Uses the same 0.0–0.9 roll as ShowInterVideo. When result is true the roll is compared
    /// against jiesuan, otherwise against qiehuan, and a hit loads an interstitial image. For
    /// example, with qiehuan at 0.5, rolls 0.0 to 0.4 show the ad, which is 5 chances in 10.
    /// </summary>
    public void ByChipingLerp(bool result = false)
    {
        float roll = UnityEngine.Random.Range(0, 10);
        roll *= 0.1f;
        if (result)
        {
            if (roll < jiesuan)
            {
                ADMgr.Instance.LoadInterImage("YOUR_INTER_IMAGE_AD_ID", guanbi);
            }
        }
        else
        {
            if (roll < qiehuan)
            {
                ADMgr.Instance.LoadInterImage("YOUR_INTER_IMAGE_AD_ID", guanbi);
            }
        }
    }

    #region 网络公告
    /// <summary>
    /// 打开公告窗口
    /// </summary>
    /// <param name="content">文本</param>
    public void OpenNotice(string content)
    {
        // The lookup and the close listener happen only once. NoticeBox stays non-null afterwards,
        // so repeated calls reuse the cached references and do not stack listeners.
        if (NoticeBox == null)
        {
            NoticeBox = transform.Find("Canvas/NoticeBox").gameObject;
            BtnClose = NoticeBox.transform.Find("bg/BtnClose").GetComponent<Button>();
            TxtContent = NoticeBox.transform.Find("bg/ScrollView/Viewport/Content/Text").GetComponent<Text>();

            BtnClose.onClick.AddListener(delegate
            {
                NoticeBox.SetActive(false);
            });
        }

        NoticeBox.SetActive(true);

        // Replaces any earlier notice text and appends a newline after the content.
        TxtContent.text = content + "\n";
    }
    #endregion 公告

    #region 网络诊断
    public GameObject _errorObj;
    private ErrorUI _errorUI;
    /// <summary>
    /// Requires Awake to have cached _errorUI; isQuit is passed to ErrorUI.SetValue unchanged.
    /// </summary>
    public void OpenErrorUI(string title, string content, bool isQuit = false)
    {
        _errorObj.SetActive(true);
        _errorUI.SetValue(title, content, isQuit);
    }

    public void CloseErrorUI()
    {
        _errorObj.SetActive(false);
    }

    /// <summary>
    /// 挂机领取错误回调
    /// </summary>
    /// <param name="msg">消息</param>
    private void RewardErrorCallback(string msg, bool isShow)
    {
        // isShow selects the title: true gives the idle-timeout title and false the network-error
        // title, both with msg as the content. Both branches route the UI call through
        // UnityMainThread.Execute instead of opening the dialog inline.
        if (isShow)
        {
            UnityMainThread.Execute(() =>
            {
                OpenErrorUI("挂机超时", msg);
            });
        }
        else
        {
            UnityMainThread.Execute(() =>
            {
                OpenErrorUI("网络异常", msg);
            });
        }
    }
    #endregion 网络诊断
}
