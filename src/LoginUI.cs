/*
 * Drives the start panel. Awake caches child objects and wires the popup buttons. Start runs the
 * platform login and fades in the main buttons, while OnEnable and Update keep reloading a banner
 * ad while the panel is active. The Access and Strengthen buttons share a gate built from a
 * real-name switch, a PlayerPrefs flag, JudgeHoliday and the current hour. Access then calls
 * OpenNext, which shows a resume prompt or a world chooser, or sets up a world on GameMgr. The
 * sound toggle mutes AudioSources on the parent and on the Audio group two levels up, so the panel
 * must sit at that depth.
 */
using DG.Tweening;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginUI : MonoBehaviour
{
    /// <summary>
    /// 注册协议
    /// </summary>
    private Button _agrBtn;

    /// <summary>
    /// 隐私条款
    /// </summary>
    private Button _priBtn;

    /// <summary>
    ///年龄号 
    /// </summary>
    private Button _ageBtn;

    private GameObject _closeBgAudio;

    private GameObject _opennBgAudio;

    private GameObject _button;
    private GameObject _strengthen;
    private GameObject _friendShip;

    private FriendsSaveData friendsSaveData;
    /// <summary>
    /// Inspector sprites for the friendship button; ChangeFriendsShipBtnGold reads index 0 and
    /// index 1, so the array needs at least two entries.
    /// </summary>
    public Sprite[] friendsBtn;

    /// <summary>
    /// Panel opened by the friendship button; it is separate from the private _friendShip button
    /// object found in FindObj.
    /// </summary>
    public GameObject friendShip;
    int _bgAudioIndex = 1;

    /// <summary>
    /// 协议
    /// </summary>
    private GameObject _other;

    /// <summary>
    /// 协议
    /// </summary>
    private GameObject _otherY;

    /// <summary>
    /// 规定时间外不可游戏
    /// </summary>
    private GameObject _AgeAppropriateTips;

    /// <summary>
    /// 年龄提示
    /// </summary>
    private GameObject _AgeTips;

    /// <summary>
    /// 更多游戏
    /// </summary>
    private GameObject _moreGame;

    /// <summary>
    /// 关于我们
    /// </summary>
    private GameObject _qqGroup;

    /// <summary>
    /// 显示评论公告
    /// </summary>
    private Button BtnShowNotice;

    /// <summary>
    /// 礼品并按钮
    /// </summary>
    private Button GiftBtn;

    /// <summary>
    /// 礼品码
    /// </summary>
    private GameObject GiftCodePage;

    /// <summary>
    /// 激活码
    /// </summary>
    private JsonData judgeActivaJson;

    /// <summary>
    /// 激活码
    /// </summary>
    public GameObject _ActivationCode;

    /// <summary>
    /// web
    /// </summary>
    [HideInInspector]
    public GameObject _webViewPrefeb;

    private GameObject _versionObj;

    private Button QQLogin;
    private Button WeChatLogin;

    private string _version;

    private void Awake()
    {
        _bgAudioIndex = 1;

        _version = Application.version;
        GameMgr.Instance.IOSIsUpdateShowBanner = true;
        // FindObj must run in Awake because OnEnable, which runs before Start, reads _versionObj,
        // and ShowBtn in Start uses the other cached objects.
        FindObj();
        // The panel starts unmuted with only the OpenAudio icon visible; the listeners in ShowBtn
        // swap the two icons.
        _closeBgAudio.SetActive(false);
    }

    private void Start()
    {
        // Each main button gets its click listener only when its 1.5 s fade finishes, so clicks
        // during the fade do nothing.
        ShowBtn();

       // Failure and cancel both end the application; the failure path queues Application.Quit
       // through Dispatcher.Run, while the cancel path calls it directly.
       ADMgr.Instance.LoginXiaoMi((onSuccress)=> { Debug.Log(onSuccress); }, () => 
        {
            Debug.Log("登录失败");
            Dispatcher.Run(() =>
            {
                Application.Quit();
    });
        }, () => 
        {
            Debug.Log("登录取消");
            Application.Quit();
        }
        );

        JudgeHoliday.AddHolidayDic();
        // Outside the fantasy world scene, a returning player's talents come from friendsList[0]
        // and friendsList[1], so the list needs at least two entries here.
        if (!GameMgr.Instance.IsNewFantasyWorldScene() && !GameMgr.Instance.isNewPlayer)
        {
            GameMgr.Instance.RoleTalent = FriendsShipMgr.Instance.friendsSaveData.friendsList[0].localUnlockTalent;
            GameMgr.Instance.RoleSSRTalent = FriendsShipMgr.Instance.friendsSaveData.friendsList[1].localUnlockTalent;
        }

        if (GameMgr.Instance.isTestPackage)
        {
            GameMgr.Instance.SystemInfoDataFunc();
        }

        // Hiding TextBox removes the version text, the agreement buttons and the publish text
        // together.
        if (GameMgr.Instance.BaiBao)
        {
            transform.Find("TextBox").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// OnEnable runs on every activation, so the handler is subscribed here and removed in
    /// OnDisable to keep a single subscription.
    /// </summary>
    public void OnEnable()
    {
        _bgAudioIndex = 1;

        EventSystems.IsPlayBgm += IOSBgmCtrl;

        GameMgr.Instance.ByChipingLerp(false);

        //广告显示
        if (GameMgr.Instance.IsBanner == "1")
        {
            // IsBanner is a string, and only the exact value "1" loads ads.
            ADMgr.Instance.LoadBanner("YOUR_BANNER_AD_ID_1", true);
        }

        // For example, a version of 1.2.3 displays as 当前版本：v1.2.3.
        _versionObj.GetComponent<Text>().text = string.Format("当前版本：v{0}", _version);

        // Old packages refresh this button from ShowBtn instead, after resetting
        // friendsList[1].whetherLock.
        if (!GameMgr.Instance.OldPackage)
        {
            ChangeFriendsShipBtnGold();
        }

    }

    /// <summary>
    /// After Stop, a later Play starts the clip on GameMgr's Canvas AudioSource from the beginning.
    /// </summary>
    public void IOSBgmCtrl(bool isMust)
    {
        Debug.Log(isMust);
        if (!isMust)
        {
            GameMgr.Instance.gameObject.transform.Find("Canvas").GetComponent<AudioSource>().Stop();
        }
        else
        {
            GameMgr.Instance.gameObject.transform.Find("Canvas").GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Seconds since the last banner reload. Both Update branches share this timer, and it is not
    /// reset when the banner's visibility changes.
    /// </summary>
    float delayTime;

    /// <summary>
    /// Update returns early only when ShowBanner is false and the fantasy world scene is active.
    /// Otherwise it reloads ID 2 every 15 s while _nativeBanner is hidden and ID 1 every 20 s while
    /// it is shown.
    /// </summary>
    private void Update()
    {
        if (!GameMgr.Instance.ShowBanner && GameMgr.Instance.IsNewFantasyWorldScene())
            return;

        if (!GameMgr.Instance._nativeBanner.activeSelf)
        {
            delayTime += Time.deltaTime;
            if (delayTime >= 15)
            {
                //广告显示
                if (GameMgr.Instance.IsBanner == "1")
                {
                    ADMgr.Instance.LoadBanner("YOUR_BANNER_AD_ID_2", true);
                }
                // The reset happens even when IsBanner is not "1", so this branch keeps cycling
                // every 15 s.
                delayTime = 0;
            }
        }
        else
        {
            delayTime += Time.deltaTime;
            // Here the timer resets only when an ad loads. With ads off, delayTime keeps growing,
            // and a later switch to hidden passes the 15 s test on the next frame. For example, 14
            // s spent shown and then hidden reloads after about 1 more second.
            if (delayTime >= 20 && GameMgr.Instance.IsBanner == "1")
            {
                ADMgr.Instance.LoadBanner("YOUR_BANNER_AD_ID_1", true);
                delayTime = 0;
            }
        }
    }

    private void OnDisable()
    {
        // Hides the native banner and unsubscribes, so a disabled panel no longer starts or stops
        // the music.
        ADMgr.Instance.HibeNativeBanner();
        EventSystems.IsPlayBgm -= IOSBgmCtrl;
    }

    /// <summary>
    /// 查找游戏物体
    /// </summary>
    private void FindObj()
    {
        // Every path is a fixed child name. If a child is renamed or missing, Find returns null
        // and the following .gameObject or GetComponent call throws.
        _button = transform.Find("Access").gameObject;

        _strengthen = transform.Find("Strengthen").gameObject;

        _friendShip = transform.Find("FriendShip").gameObject;

        _versionObj = transform.Find("TextBox/Version").gameObject;

        _agrBtn = transform.Find("TextBox/Ctrl/AgrBtn").GetComponent<Button>();
        _agrBtn.onClick.AddListener(OpenUserAgr);
        _priBtn = transform.Find("TextBox/Ctrl/PriBtn").GetComponent<Button>();
        _priBtn.onClick.AddListener(OpenAgr);
        // The age button sits directly under this panel rather than under TextBox, so hiding
        // TextBox leaves it visible.
        _ageBtn = transform.Find("12+").GetComponent<Button>();
        _ageBtn.onClick.AddListener(OnpenAgeAppropriate);

        _closeBgAudio = transform.Find("CloseAudio").gameObject;
        _opennBgAudio = transform.Find("OpenAudio").gameObject;
        _other = transform.Find("Other").gameObject;
        // The privacy text is filled once at startup, so it is already in place when OpenAgr shows
        // the popup.
        _other.transform.Find("bg/ScrollView/Viewport/Content/Text").GetComponent<Text>().text =
            GameMgr.Instance.GetTxtYinSiZhengCeMMY.text;
        _otherY = transform.Find("OtherY").gameObject;
        // Both yes and no only close the popup; neither stores an answer.
        _other.transform.Find("bg/no").GetComponent<Button>().onClick.AddListener(() => { _other.SetActive(false); });
        _other.transform.Find("bg/yes").GetComponent<Button>().onClick.AddListener(() => { _other.SetActive(false); });
        _otherY.transform.Find("bg/no").GetComponent<Button>().onClick.AddListener(() => { _otherY.SetActive(false); });
        _otherY.transform.Find("bg/yes").GetComponent<Button>().onClick.AddListener(() => { _otherY.SetActive(false); });

        _AgeAppropriateTips = transform.Find("AgeAppropriateTips").gameObject;
        _AgeAppropriateTips.transform.Find("Return").GetComponent<Button>().onClick.AddListener(() =>
        {
            _AgeAppropriateTips.SetActive(false);
        });
        _AgeTips = transform.Find("AgeTips").gameObject;
        _AgeTips.transform.Find("Return").GetComponent<Button>().onClick.AddListener(() =>
        {
            _AgeTips.SetActive(false);
        });


        _qqGroup = transform.Find("Submission").gameObject;
        BtnShowNotice = transform.Find("BtnShowNotice").GetComponent<Button>();
        // An empty notice hides the button. Otherwise ShowNotice(false) opens the notice on its
        // own only when it differs from the copy saved in PlayerPrefs.
        if (GameMgr.Instance.GetNotice == "")
        {
            BtnShowNotice.gameObject.SetActive(false);
        }
        else
        {
            ShowNotice(false);
        }
        BtnShowNotice.onClick.AddListener(() => { ShowNotice(); });

        qq = transform.Find("TextBox/qq");

        publish_dy = Resources.Load<TextAsset>("publish_dy");
        publish_all = Resources.Load<TextAsset>("publish_all");
        publish_tap = Resources.Load<TextAsset>("publish_tap");
        // Resources.Load returns null for a missing asset, so publish_all must exist under
        // Resources or .text throws.
        transform.Find("TextBox/item/Text").GetComponent<Text>().text = publish_all.text;
        qq.gameObject.SetActive(false);


        GiftBtn = transform.Find("GiftBtn").GetComponent<Button>();
        GiftCodePage = transform.Find("GiftCodeMod").gameObject;
        GiftBtn.onClick.AddListener(() =>
        {
            GiftCodePage.SetActive(true);
        });
    }

    /// <summary>
    /// 打开协议详情
    /// </summary>
    private void OpenAgr()
    {
        GameMgr.Instance.ByChipingLerp(false);
        _other.SetActive(true);
    }

    /// <summary>
    /// Opens _otherY and is wired to AgrBtn. OpenAgr opens _other, which holds the privacy text,
    /// and is wired to PriBtn.
    /// </summary>
    private void OpenUserAgr()
    {
        GameMgr.Instance.ByChipingLerp(false);
        _otherY.SetActive(true);
    }

    /// <summary>
    /// 135规定时间外不可游戏
    /// </summary>
    private void OnpenAgeAppropriate()
    {
        GameMgr.Instance.ByChipingLerp(false);
        _AgeAppropriateTips.SetActive(true);
    }

    private void OpenMore()
    {
    }

    /// <summary>
    /// Returns 0 when the key was never saved. The gates treat only 2 as a minor (per their log
    /// text), so 0 or any other value lets the player through.
    /// </summary>
    int GetPlayerIsRealName()
    {
        return PlayerPrefs.GetInt("isRealName");
    }

    /// <summary>
    /// Posts a signed timestamp with the device ID. A response code of 1 means the device is
    /// already activated; any other code, or a failed request, spawns the _ActivationCode prefab
    /// under this panel.
    /// </summary>
    void DetectActivatio()
    {
        string time = Utility.GetTimeStamps();

        ActivationHttpRequesData activationHttp = new ActivationHttpRequesData();
        activationHttp.sign = Utility.UserMd5Post(time, false);
        activationHttp.time = time;
        activationHttp.deviceId = GameMgr.Instance.DeviceId;
        activationHttp.activation = "";
        HttpRequest.Instance.HttpPost<ActivationHttpRequesData>(Utility.ACTIVATURL, activationHttp, "POST", (bool isOk, string res) =>
        {
            if (isOk)
            {
                judgeActivaJson = JsonMapper.ToObject(res);
                // int.Parse throws unless "code" holds integer text.
                if (int.Parse(judgeActivaJson["code"].ToString()) != 1)
                {
                    Instantiate(_ActivationCode, transform);
                }
                else
                {
                    Debug.Log("此设备号已激活");
                }
            }
            else
            {
                Instantiate(_ActivationCode, transform);
                Debug.Log(isOk.ToString() + "请求失败？");
            }
        });
    }

    private void ShowQQWeChatLogin()
    {
    }

    /// <summary>
    /// Each fade runs for 1.5 s from the image's current alpha to 1. Because listeners are added on
    /// completion, every call to ShowBtn adds another set.
    /// </summary>
    void ShowBtn()
    {
        _button.GetComponent<Image>().DOFade(1, 1.5f).OnComplete(() =>
        {
            _button.GetComponent<Button>().onClick.AddListener(() =>
            {
                transform.parent.parent.Find("Audio/MainBtnAudio").GetComponent<AudioSource>().Play();


                // Gate order: with the switch off, play. With a saved flag other than 2, play.
                // With flag 2, the day must pass JudIsGame and the hour check, otherwise _AgeTips
                // opens.
                if (GameMgr.Instance.IsRealName == "1")
                {
                    if (GetPlayerIsRealName() == 2)
                    {
                        if (JudgeHoliday.JudIsGame(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day))
                        {
                            // Only hour 20 passes, so on a day JudIsGame accepts, play is open from
                            // 20:00 up to 20:59.
                            if (DateTime.Now.Hour >= 20 && DateTime.Now.Hour < 21)
                            {
                                Debug.Log("周末晚上8-9点可用玩");
                                // Invoke delays OpenNext by 0.1 s and finds it by name, so the
                                // string must match the method name exactly.
                                Invoke("OpenNext", 0.1f);
                            }
                            else
                            {
                                _AgeTips.SetActive(true);
                                Debug.Log("超出规定时间");
                            }
                        }
                        else
                        {
                            _AgeTips.SetActive(true);
                            Debug.Log("由于您是未成年人，并不再游戏时间内");
                        }
                    }
                    else
                    {
                        Debug.Log("您是成年人");
                        Invoke("OpenNext", 0.1f);
                    }
                }
                else
                {
                    Debug.Log("未开启实名认证");
                    Invoke("OpenNext", 0.1f);
                }

            });
        });


        // Uses the same gate as Access, but on success it clears the jiyuanTips flag and its hint,
        // then opens the experience page directly instead of calling OpenNext.
        _strengthen.GetComponent<Image>().DOFade(1, 1.5f).OnComplete(() =>
        {
            _strengthen.GetComponent<Button>().onClick.AddListener(() =>
            {
                transform.parent.parent.Find("Audio/MainBtnAudio").GetComponent<AudioSource>().Play();


                if (GameMgr.Instance.IsRealName == "1")
                {
                    if (GetPlayerIsRealName() == 2)
                    {
                        if (JudgeHoliday.JudIsGame(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day))
                        {
                            // Same hour window as the Access button (20:00 to 20:59); both copies
                            // must be changed together or the two buttons will disagree.
                            if (DateTime.Now.Hour >= 20 && DateTime.Now.Hour < 21)
                            {
                                Debug.Log("周末晚上8-9点可用玩");
                                GameMgr.Instance.jiyuanTips = false;
                                _strengthen.transform.Find("JiyyuanTips").gameObject.SetActive(false);
                                GameMgr.Instance.OpenExperiencePage();
                            }
                            else
                            {
                                _AgeTips.SetActive(true);
                                Debug.Log("超出规定时间");
                            }
                        }
                        else
                        {
                            _AgeTips.SetActive(true);
                            Debug.Log("由于您是未成年人，并不再游戏时间内");
                        }
                    }
                    else
                    {
                        Debug.Log("您是成年人");
                        GameMgr.Instance.jiyuanTips = false;
                        _strengthen.transform.Find("JiyyuanTips").gameObject.SetActive(false);
                        GameMgr.Instance.OpenExperiencePage();

                    }
                }
                else
                {
                    Debug.Log("未开启实名认证");
                    GameMgr.Instance.jiyuanTips = false;
                    _strengthen.transform.Find("JiyyuanTips").gameObject.SetActive(false);
                    GameMgr.Instance.OpenExperiencePage();
                }

            });
        });

        // New players get no fade and no listener on this button, so it keeps its starting alpha
        // and ignores clicks.
        if (!GameMgr.Instance.isNewPlayer)
        {
            _friendShip.GetComponent<Image>().DOFade(1, 1.5f).OnComplete(() =>
            {
                _friendShip.GetComponent<Button>().onClick.AddListener(() =>
                {
                    transform.parent.parent.Find("Audio/MainBtnAudio").GetComponent<AudioSource>().Play();
                    friendShip.SetActive(true);
                });
            });
        }

        // As with IsBanner, only the exact string "1" enables the link; any other value hides the
        // Submission button.
        if (GameMgr.Instance.IsQQGroup == "1")
        {
            _qqGroup.GetComponent<Button>().onClick.AddListener(() =>
            {
                Application.OpenURL(GameMgr.Instance.QQUrl);
            });
        }
        else
        {
            _qqGroup.SetActive(false);
        }

        // For returning players, old packages set friendsList[1].whetherLock to 0 and save it
        // before refreshing. As a result friendsBtn[0] is shown, except in the fantasy world
        // scene, where the refresh does nothing.
        if (GameMgr.Instance.OldPackage)
        {
            if (!GameMgr.Instance.isNewPlayer)
            {
                GameMgr.Instance.friendsSaveData.friendsList[1].whetherLock = 0;
                LocalDataMgr.Instance.SaveFriendsData(GameMgr.Instance.friendsSaveData);
                ChangeFriendsShipBtnGold();
            }
        }

        // Muting covers the parent's AudioSource and every child of Audio. Each child needs an
        // AudioSource, or GetComponent returns null and the mute assignment throws.
        _opennBgAudio.GetComponent<Image>().DOFade(1, 1.5f).OnComplete(() =>
        {

            _opennBgAudio.GetComponent<Button>().onClick.AddListener(() =>
            {

                _closeBgAudio.gameObject.SetActive(true);
                _opennBgAudio.SetActive(false);
                transform.parent.GetComponent<AudioSource>().mute = true;
                for (int i = 0; i < transform.parent.parent.Find("Audio").childCount; i++)
                {
                    transform.parent.parent.Find("Audio").GetChild(i).GetComponent<AudioSource>().mute = true;
                }
            });
        });

        // This icon has no fade, so its unmute listener is active from the start, although the
        // icon stays hidden until the player mutes.
        _closeBgAudio.GetComponent<Button>().onClick.AddListener(() =>
        {
            _closeBgAudio.SetActive(false);
            _opennBgAudio.gameObject.SetActive(true);
            for (int i = 0; i < transform.parent.parent.Find("Audio").childCount; i++)
            {
                transform.parent.parent.Find("Audio").GetChild(i).GetComponent<AudioSource>().mute = false;
            }
            transform.parent.GetComponent<AudioSource>().mute = false;
        });
    }

    /// <summary>
    /// 打开各副本
    /// </summary>
    void OpenNext()
    {

        // Branches on fantasy world scene, then old package, then everything else. In every branch
        // an existing save opens a resume prompt first: LoadSavedBg_f in the fantasy scene,
        // LoadSavedBg in the others.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            if (LocalDataMgr.Instance.LoadPlayingSaveData() != null)
            {
                transform.Find("LoadSavedBg_f").gameObject.SetActive(true);
            }
            else
            {
                // Points GameMgr at the fantasy world data with worldId[0] and enters the Talent
                // state. The talent list is built only when empty, so an existing list is reused.
                GameMgr.Instance.WHICHWORLD = Utility.WorldType.FantasyWorld;
                GameMgr.Instance.GetRes = GameMgr.Instance.GetMagicRes;
                GameMgr.Instance.WORLDPLAYDATA = GameMgr.Instance.MagicWorldData;
                GameMgr.Instance.WORLDID = GameMgr.Instance.worldId[0];
                GameMgr.Instance._gameStates = Utility.GameStates.Talent;

                if (TalentList.talentList.Count <= 0)
                {
                    ScreenLoaclTalent.ReturnList(GameMgr.Instance.GetRes);
                }
            }
        }
        else if (GameMgr.Instance.OldPackage)
        {
            if (LocalDataMgr.Instance.LoadPlayingSaveData() != null)
            {
                transform.Find("LoadSavedBg").gameObject.SetActive(true);
            }
            else
            {
                Debug.Log(GameMgr.Instance.isNewPlayer);

                // In old packages a new player goes straight to the cultivation world with
                // worldId[1]; returning players choose a world instead.
                if (GameMgr.Instance.isNewPlayer)
                {
                    GameMgr.Instance.WHICHWORLD = Utility.WorldType.CultivationWorld;
                    GameMgr.Instance.GetRes = GameMgr.Instance.GetXiuXianRes;
                    GameMgr.Instance.WORLDPLAYDATA = GameMgr.Instance.XiuxianWorldDara;
                    GameMgr.Instance.WORLDID = GameMgr.Instance.worldId[1];
                    GameMgr.Instance._gameStates = Utility.GameStates.Talent;

                    if (TalentList.talentList.Count <= 0)
                    {
                        ScreenLoaclTalent.ReturnList(GameMgr.Instance.GetRes);
                    }
                }
                else
                {
                    transform.Find("ChoseWorldBg").gameObject.SetActive(true);
                }

            }
        }
        else
        {
            if (LocalDataMgr.Instance.LoadPlayingSaveData() != null)
            {
                transform.Find("LoadSavedBg").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("ChoseWorldBg").gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Sets _qqUrl from data.url only when the request succeeds and code is "1"; in all other cases
    /// _qqUrl keeps its previous value.
    /// </summary>
    void PostQQUrl()
    {
        QQDate QQUrlDate = new QQDate();
        QQUrlDate.deviceId = SystemInfo.deviceUniqueIdentifier;
        QQUrlDate.time = Utility.GetTimeStamps();
        QQUrlDate.sign = Utility.UserMd5Post(Utility.GetTimeStamps(), false);

        HttpRequest.Instance.HttpPost<QQDate>(Utility.QQURL, QQUrlDate, "POST", (bool isOk, string res) =>
        {
            if (isOk)
            {
                JsonData QQurljson = JsonMapper.ToObject(res);
                if (QQurljson["code"].ToString() == "1")
                {
                    _qqUrl = QQurljson["data"]["url"].ToString();
                }
            }
        });
    }

    private string _qqUrl;

    private double _resLength;

    /// <summary>
    /// Does nothing in the fantasy world scene. Otherwise a whetherLock of 2 on friendsList[1]
    /// shows the gold sprite friendsBtn[1] with its text, and any other value shows friendsBtn[0].
    /// SetNativeSize resizes the button to fit each sprite.
    /// </summary>
    public void ChangeFriendsShipBtnGold()
    {
        if (!GameMgr.Instance.IsNewFantasyWorldScene())
        {
            if (GameMgr.Instance.friendsSaveData.friendsList[1].whetherLock == 2)
            {
                _friendShip.GetComponent<Image>().sprite = friendsBtn[1];
                _friendShip.GetComponent<Image>().SetNativeSize();
                _friendShip.transform.Find("FriendsShipGoldText").gameObject.SetActive(true);
            }
            else
            {
                _friendShip.GetComponent<Image>().sprite = friendsBtn[0];
                _friendShip.GetComponent<Image>().SetNativeSize();
                _friendShip.transform.Find("FriendsShipGoldText").gameObject.SetActive(false);
            }

            // The hint is only switched on here; a successful click on Strengthen turns it off.
            if (GameMgr.Instance.jiyuanTips)
            {
                _strengthen.transform.Find("JiyyuanTips").gameObject.SetActive(true);
            }
        }
    }

    //显示公告
    public void ShowNotice(bool ClickNotice = true)
    {
        if (ClickNotice)
        {
            GameMgr.Instance.OpenNotice(GameMgr.Instance.GetNotice);
        }
        else
        {
            string savedNotice = "";
            if (PlayerPrefs.HasKey("notice"))
            {
                savedNotice = PlayerPrefs.GetString("notice");
                if (GameMgr.Instance.GetNotice != savedNotice)
                {
                    GameMgr.Instance.OpenNotice(GameMgr.Instance.GetNotice);
                    PlayerPrefs.SetString("notice", GameMgr.Instance.GetNotice);
                }
            }
            else
            {
                GameMgr.Instance.OpenNotice(GameMgr.Instance.GetNotice);
                PlayerPrefs.SetString("notice", GameMgr.Instance.GetNotice);
            }
        }
    }

    void isRealName()
    {
    }

    TextAsset publish_dy;
    TextAsset publish_all;
    TextAsset publish_tap;
    Transform qq;
}

/// <summary>
/// Holds the device ID, signature and timestamp that PostQQUrl sends to Utility.QQURL.
/// </summary>
internal class QQDate
{
    public string deviceId { get; set; }

    public string sign { get; set; }

    public string time { get; set; }
}
