/*
 * Runs the event feed of one life in play: it pulls events from ArithmeticMgr's queues, shows each
 * one as a plain message card or a yes/no choice card in a scroll view, and updates the eight
 * attribute labels. OnEnable either restores a saved life or starts a new one through GetData.
 * After that, taps (OnPointerClick) and choice buttons call GetData for each next event, and
 * RanderList sends each event by its type to RenderToData or to the death, victory or broken-event
 * endings. _mainData and states hold the current event and its attribute array; SavedGame writes
 * them to disk when focus is lost or the app quits, but only while isLive. TempRemoveId lists the
 * ids removed from ArithmeticMgr.data, so that a restored save can remove the same ids again. A
 * revival goes through a spawned Revival page, the EventMessage.IsRevival event and the ad
 * callback on EventSystems.Stimulate.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
/// <summary>
/// Implements IPointerClickHandler so that a tap anywhere on this panel can advance the feed
/// through OnPointerClick.
/// </summary>
public class PlayingUI : MonoBehaviour ,IPointerClickHandler
{
    /// <summary>
    /// Template card for events with no choice. RenderToData writes the texts into this object's
    /// children first and then instantiates it, so each clone carries the texts set just before it
    /// was made.
    /// </summary>
    public GameObject _msgClass;
    /// <summary>
    /// Template card for yes/no events, filled in and cloned the same way as _msgClass.
    /// </summary>
    public GameObject _msgClass_btn;
    public GameObject _overGame;
    public GameObject _overGame_F;
    /// <summary>
    /// Summary backgrounds for WorldIndex 1, 2 and 3, at indexes 0, 1 and 2; AnalyseBtn reads them.
    /// </summary>
    public Sprite[] _overBg;
    public Sprite[] _overReturn;
    private GameObject _titleClass;
    private GameObject _contentClass;
    private ScrollRect _scrollView;
    private RectTransform _rectTransform;
    private GameObject _endView;
    private GameObject _scrollContent;
    private GameObject _ctrlView;
    private GameObject _clicked_Text;
    private Text _msgClass_title;
    private Text _msgClass_content;
    private Text _msgClass_btn_title;
    private Text _msgClass_btn_content;
    private Text _msgClass_btn_yes_text;
    private Text _msgClass_btn_no_text;
    /// <summary>
    /// Labels for states[0] to states[7], in the order str, wit, mag, fam, phy, lick, agi, charm,
    /// as RenderToData fills them.
    /// </summary>
    private Text _str;
    private Text _wit;
    private Text _mag;
    private Text _fam;
    private Text _phy;
    private Text _lick;
    private Text _agi;
    private Text _charm;
    private Text _author;
    private GameObject _dropDown;
    public GameObject[] Bubble;
    private ModlUI _Modal;
    private double _resLength;
    private string _res;
    /// <summary>
    /// Becomes true once OnPointCdTime has counted more than 0.5 s; a tap that advances the feed
    /// clears it again.
    /// </summary>
    private bool _CdFlag; //点击的间隔
    private float _CdValue; //点击的值
    private string DeathProfession = "";
    /// <summary>
    /// While false, taps do nothing. Choice cards, endings and the BaiFunc animation turn it off;
    /// button clicks, OffTouch and a revival turn it back on.
    /// </summary>
    private bool _isTouch; //点击画面
    private int localYears; //当前存档时间
    /// <summary>
    /// The event shown most recently. SavedGame serializes it, and the choice handlers read its
    /// yes/no texts.
    /// </summary>
    private JsonData _mainData;
    private int[] states;
    private PlayingData playingData; //玩家存档数据
    /// <summary>
    /// Raw JSON of the saved event when the scene opened, or "0" when there was no save; CllBlack
    /// and the choice handlers test for "0".
    /// </summary>
    private string _curYearsData; //当前复活数据
    /// <summary>
    /// 1 only between restoring a save and the first GetData after it, so that this one GetData
    /// restarts the algorithm from the saved event.
    /// </summary>
    private int isSaved; //是不是书库事件，0否，1是
    /// <summary>
    /// Ids of ismain == 1 events already shown in this life; they are written to TempData.dat so
    /// they can be removed again after a restore.
    /// </summary>
    private List<int> TempRemoveId; //缓存的被清除的事件数据
    private List<string> notRevivalId = new List<string>() {

        "2970009",
        "2971004",
        "2971010",
        "2972006",
        "2972009",
        
        "2910016",
        "2910017",

        "2920011",
        "2920012",

        "2930018",
        "2930019",

        "2940012",
        "2940013",

        "2950021",
        "2950022",
        
        "2960011",
        "2960012",

        "2963014",
        "2963015",

        "2965020",
        "2965021",

        "2965032",
        "2965033",

        "2973016",
        "2973020",
        "2973023",

        "2974004",
        "2974007",

        "2975003",

        "2976009",

        "2977006",
        "2977012",

        "2910018",
        "2910019",
        "2910020",
        "2910021",
        "2910022",
        "2910023",
        "2910024",
        "2910025",
        "2910026",

        "2004017",

        "2810044",
        "2810045",

        "2840000",
        "2840001",
        "2840002",
        "2840003",
        "2840004"
    };
    private void Awake()
    {
        // All control references are found in Awake, so they exist before OnEnable renders
        // anything.
        FindObj();

        
    }
    private void OnEnable()
    {
        // 清空广告类型
        GameMgr.Instance.AdType = (int)AdType.None;

        // Both subscriptions are removed in OnDisable, so an enable/disable pair adds no duplicate
        // handlers.
        EventSystems.Stimulate += CllBlack;
        EventMessage.IsRevival += IsRevivalClickFunc;
        
       
        GameMgr.Instance.comingIndex = 0;
        _isTouch = true;
        _Modal = GameMgr.Instance.CreateMoeal();
        // 初始化友盟
        UmengMgr.Instance.Login();
        //读档数据
        playingData = LocalDataMgr.Instance.LoadPlayingSaveData();
        //复活点
        if (playingData != null)
        {
            // The saved event JSON is kept as the point a revival restarts from.
            _curYearsData = playingData.data;
        }
        else
        {
            _curYearsData = "0";
        }


        //算法缓存
        TempRemoveId = LocalDataMgr.Instance.LoadTempData(); //缓存的被清除的事件数据
        // LoadTempData can return null when nothing is cached; an empty list keeps the later Add
        // and Clear calls valid.
        if (TempRemoveId == null)
        {
            TempRemoveId = new List<int>();
        }

        

        if (playingData != null)
        {
            //读档传递数据
            _mainData = JsonMapper.ToObject(playingData.data);
            states = playingData.states;

            //将玩家数据
            PlayerMod.talentId = playingData.talentId;
            PlayerMod.isProfession = playingData.isProfession;
            PlayerMod.site = playingData.site;
            PlayerMod.atYear = playingData.atYear;
            PlayerMod.str = playingData.str;
            PlayerMod.wit = playingData.wit;
            PlayerMod.physique = playingData.physique;
            PlayerMod.fam = playingData.fam;
            PlayerMod.phy = playingData.phy;
            PlayerMod.lick = playingData.lick;
            PlayerMod.agi = playingData.agi;
            PlayerMod.charm = playingData.charm;
            ArithmeticMgr.getNumber = playingData.getNumber;
            isRevival = playingData.isRevival;
            // Shown with type 1 (passed on to RenderToData), and isSaved is set so that the first
            // tap restarts the algorithm from this event instead of drawing a fresh one.
            RanderList(_mainData, states, 1);
            isSaved = 1;
            //将缓存的事件数据清除
            if (TempRemoveId != null)
            {
                for (int i = 0; i < TempRemoveId.Count; i++)
                {
                    ArithmeticMgr.data.Remove(TempRemoveId[i]);
                }
            }
        }
        else
        {
            // A new life: ids left in TempData.dat by an unfinished earlier life are dropped.
            TempRemoveId.Clear();
            GetData();
        }

        // Starts the world music and stops the parent's AudioSource; OnDisable undoes both.
        AudioFunc(true);

        GameMgr.Instance.ByChipingLerp(false);
        transform.parent.parent.gameObject.GetComponent<AudioSource>().Stop();
    }
  
    /// <summary>
    /// Starts at the refresh interval, so the first Update with IsBanner equal to "1" loads a
    /// banner at once; after that it reloads every 15 s, for example at 15 s, 30 s and so on.
    /// </summary>
    float delayTime = 15;
    /// <summary>
    /// Set to false by each ending. That stops banner refreshes and also stops SavedGame from
    /// writing a finished life back to disk.
    /// </summary>
    bool isLive = true;
    float BannerRefrashTime =  15;
    private void Update()
    {
        if(isLive == true)
        {
            delayTime += Time.deltaTime;

            if (GameMgr.Instance.IsBanner == "1" && delayTime >= BannerRefrashTime)
            {
                ADMgr.Instance.LoadBanner("YOUR_BANNER_AD_ID", false);
                delayTime = 0;
            }
        }
        else {
            // Once the life has ended, the native banner is hidden again on every frame.
            ADMgr.Instance.HibeNativeBanner();
        }


        // The tap cooldown advances every frame, whether or not the player is alive.
        OnPointCdTime();
    }
    private void OnDisable()
    {
        EventMessage.IsRevival -= IsRevivalClickFunc;
        EventSystems.Stimulate -= CllBlack;
        AudioFunc(false);
        transform.parent.parent.gameObject.GetComponent<AudioSource>().Play();
        // Removes the modal that GameMgr created for this panel in OnEnable.
        _Modal.DestroyModal(0);
    }
    private void OnApplicationFocus(bool focus)
    {
        // Saves only when the app loses focus, not when it regains it; endings clear the save and
        // set isLive to false, so a dead run is never written back.
        if (focus == false && isLive)
        {
            SavedGame();
        }
    }
    private void OnApplicationQuit()
    {
        if (isLive)
        {
            SavedGame();
        }
    }
    /// <summary>
    /// Copies the current event, the attribute array, every PlayerMod field, the algorithm counter,
    /// the world and the revival flag into playingData, then writes that and the removed-id cache
    /// to disk. OnEnable reads back the same fields in the same layout.
    /// </summary>
    private void SavedGame()
    {
        //缓存玩家的所有数据
        if (playingData == null)
        {
            // When a life started without a save there is no playingData yet, so a fresh one is
            // made on the first save.
            playingData = new PlayingData();
        }
        playingData.data = JsonMapper.ToJson(_mainData);
      
        playingData.states = states;

        playingData.talentId = PlayerMod.talentId;
        playingData.isProfession = PlayerMod.isProfession;
        playingData.site = PlayerMod.site;
        playingData.atYear = PlayerMod.atYear;
        playingData.str = PlayerMod.str;
        playingData.wit = PlayerMod.wit;
        playingData.physique = PlayerMod.physique;
        playingData.fam = PlayerMod.fam;
        playingData.phy = PlayerMod.phy;
        playingData.lick = PlayerMod.lick;
        playingData.agi = PlayerMod.agi;
        playingData.charm = PlayerMod.charm;
        playingData.getNumber = ArithmeticMgr.getNumber;
        playingData.worldIndex = GameMgr.Instance.WorldIndex;
        playingData.worldId = GameMgr.Instance.WORLDID;
        playingData.isRevival = isRevival;
        LocalDataMgr.Instance.SavePlayingSaveData(JsonMapper.ToJson(playingData));
        //缓存移除的数据
        if (TempRemoveId != null)
        {
            // Written to the same TempData.dat file that the endings clear, so after each save the
            // cache on disk matches the ids removed so far.
            LocalDataMgr.Instance.WriteLoaclPath("TempData.dat", JsonMapper.ToJson(TempRemoveId));
        }
    }

    /// <summary>
    /// 获取控件
    /// </summary>
    private void FindObj()
    {
        // Looks up children by fixed hierarchy paths; renaming or moving any of these children in
        // the prefab breaks the lookup when it runs.
        _titleClass = transform.Find("Title").gameObject;
        _contentClass = transform.Find("Content").gameObject;
        _scrollView = _contentClass.transform.Find("ScrollView").GetComponent<ScrollRect>();
        _rectTransform = _contentClass.transform.Find("ScrollView").GetComponent<RectTransform>();
        _scrollContent = _contentClass.transform.Find("ScrollView/Viewport/Content").gameObject;
        _msgClass_title = _msgClass.transform.Find("Text/Title").GetComponent<Text>();
        _msgClass_content = _msgClass.transform.Find("Text/Content").GetComponent<Text>();
        _msgClass_btn_title = _msgClass_btn.transform.Find("Text/Title").GetComponent<Text>();
        _msgClass_btn_content = _msgClass_btn.transform.Find("Text/Content").GetComponent<Text>();
        _msgClass_btn_yes_text = _msgClass_btn.transform.Find("Ctrl/Yes_Btn/Text").GetComponent<Text>();
        _msgClass_btn_no_text = _msgClass_btn.transform.Find("Ctrl/No_Btn/Text").GetComponent<Text>();
        _endView = _contentClass.transform.Find("EndView").gameObject;
        // The end view's two buttons are wired once here: Btn_2 starts a new run and Btn_1 opens
        // the summary.
        _endView.transform.Find("Btn_2").GetComponent<Button>().onClick.AddListener(EndBtn);
        _endView.transform.Find("Btn_1").GetComponent<Button>().onClick.AddListener(AnalyseBtn);
        _str = _titleClass.transform.Find("str/Num").GetComponent<Text>();
        _wit = _titleClass.transform.Find("wit/Num").GetComponent<Text>();
        _mag = _titleClass.transform.Find("mag/Num").GetComponent<Text>();
        _fam = _titleClass.transform.Find("fam/Num").GetComponent<Text>();
        _phy = _titleClass.transform.Find("phy/Num").GetComponent<Text>();
        _lick = _titleClass.transform.Find("lick/Num").GetComponent<Text>();
        _agi = _titleClass.transform.Find("agi/Num").GetComponent<Text>();
        _charm = _titleClass.transform.Find("charm/Num").GetComponent<Text>();

    }


    /// <summary>
    /// 进行一次数据统计Btn
    /// </summary>
    private void AnalyseBtn()
    {
        // Plays the click sound, hides any win or lose overlay still showing, and opens the
        // end-of-life summary on top of this panel.
        transform.parent.parent.parent.Find("Audio/MainBtnAudio").GetComponent<AudioSource>().Play();
        //关闭Hu
        GameMgr.Instance.HuManWin.SetActive(false);
        GameMgr.Instance.HuManLose.SetActive(false);

        // The fantasy-world scene uses its own summary prefab and keeps that prefab's look
        // unchanged.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            Instantiate(_overGame_F, this.transform);
            return;
        }

        GameObject summary = Instantiate(_overGame, this.transform);
        // WorldIndex 1 to 3 picks array entries 0 to 2; world 2 also switches the text to black.
        // Any other index keeps the prefab's default sprites.
        switch (GameMgr.Instance.WorldIndex)
        {
            case 1:
                summary.transform.Find("OverBg").GetComponent<Image>().sprite = _overBg[0];
                summary.transform.Find("OverBg/ReturnBtn").GetComponent<Image>().sprite = _overReturn[0];

                break;
            case 2:
                summary.transform.Find("OverBg").GetComponent<Image>().sprite = _overBg[1];
                summary.transform.Find("OverBg/OverText").GetComponent<Text>().color = Color.black;
                summary.transform.Find("OverBg/ReturnBtn").GetComponent<Image>().sprite = _overReturn[1];
                break;
            case 3:
                summary.transform.Find("OverBg").GetComponent<Image>().sprite = _overBg[2];
                summary.transform.Find("OverBg/ReturnBtn").GetComponent<Image>().sprite = _overReturn[2];
                break;
        }
    }

    /// <summary>
    /// 结束窗口Btn
    /// </summary>
    private void EndBtn()
    {
        transform.parent.parent.parent.Find("Audio/MainBtnAudio").GetComponent<AudioSource>().Play();
        GameMgr.Instance.HuManLose.SetActive(false);
        GameMgr.Instance.HuManWin.SetActive(false);

        // The cards are destroyed at the end of the frame, so counting up to childCount while the
        // loop runs still reaches every card.
        for (int i = 0; i < _scrollContent.transform.childCount; i++)
        {
            Destroy(_scrollContent.transform.GetChild(i).gameObject);
        }
        // Moves the game's progress counter on and resets AllList, then hands control back to the
        // start state.
        GameMgr.Instance.comingIndex++;
        GameMgr.Instance.AllList = 0;
        OpenNext();
    }

    /// <summary>
    /// 销毁自己
    /// </summary>
    private void OpenNext()
    {
        
        // Puts the game back in the Start state and destroys this panel, which also runs OnDisable
        // (music, modal and unsubscribing).
        GameMgr.Instance._gameStates = Utility.GameStates.Start;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 限制滑动范围
    /// </summary>
    /// <returns></returns>
    IEnumerator UploadCanvas()
    {
        // Waits for the end of the frame so the layout already contains the new card, then tweens
        // the scroll position to 0, the bottom, over 0.3 s.
        yield return new WaitForEndOfFrame();
        DOTween.To(() => { return _scrollView.verticalNormalizedPosition; }, x =>
        {
            _scrollView.verticalNormalizedPosition = x;
        }, 0, 0.3f);
        yield return new WaitForEndOfFrame();
        // Keeps the feed short. With 21 cards, the oldest 10 are destroyed after 0.1 s, which
        // leaves 11. Because the destroy is delayed, GetChild(0) to GetChild(9) still point to the
        // oldest ten while this loop runs.
        if (_scrollContent.transform.childCount > 20)
        {
            for (int i = 0; i < 10; i++)
            {
                Destroy(_scrollContent.transform.GetChild(i).gameObject, 0.1f);
            }
        }
    }


    /// <summary>
    /// 获取算法数据
    /// </summary>
    private void GetData()
    {

        //读档数据
        if (isSaved == 1)
        {
            // After a restore, the algorithm restarts from the saved event instead of drawing a
            // fresh one.
            ArithmeticMgr.AlgStart(JsonMapper.ToObject(playingData.data), false); //读档算法
        }
        else
        {
            // Without a loaded event library nothing can be drawn, so an error dialog with version
            // and network details is shown, temporary talents are cleared, a restart is flagged,
            // and no event is rendered.
            if (ArithmeticMgr.jsonData == null || ArithmeticMgr.data.Count == 0)
            {
                string errorDetails = string.Format(
                    "当前版本：{0}\n当前事件库：{1}\n当前网络情况：{2}\n当前事件库大小：{3}kb",
                    Application.version,
                    GameMgr.Instance._gameSystem.version,
                    Application.internetReachability.ToString(),
                    GameMgr.Instance._gameSystem.xiuXianDataSize);
                GameMgr.Instance.OpenErrorUI("事件库有更新，请更新事件库",  errorDetails, false);
                GameMgr.Instance.PlayingObj = this.gameObject;
                TalentList.tempList.Clear();
                TalentList.talentList.Clear();
                GameMgr.Instance.IsResart = 1;
                return;
            }
            // Starts the algorithm for a new draw; it fills randerList and attributeQueue.
            ArithmeticMgr.AlgStart(null, false); //非读档算法
        }

        // If the algorithm queued nothing, nothing is rendered and the current card stays.
        if (ArithmeticMgr.randerList.Count > 0)
        {
            // randerList and attributeQueue are dequeued together, so each event stays paired with
            // its attribute array.
            _mainData = ArithmeticMgr.randerList.Dequeue(); //将数据送进队列中大首位
            states = ArithmeticMgr.attributeQueue.Dequeue();

            // ismain 1 events are shown once: their id leaves ArithmeticMgr.data so they are not
            // drawn again, and it is recorded in TempRemoveId so a restore can remove it again.
            if (int.Parse(_mainData["ismain"].ToString()) == 1)
            {
                RanderList(_mainData, states, 0);
                ArithmeticMgr.data.Remove(int.Parse(_mainData["id"].ToString()));
                TempRemoveId.Add(int.Parse(_mainData["id"].ToString()));


            }
            else if (int.Parse(_mainData["ismain"].ToString()) == 2)
            {
                // ismain 2 events are never shown; GetData calls itself again until it reaches an
                // event that is shown or the queue is empty.
                isSaved = 0;
                GetData();
            }
            else
            {
                RanderList(_mainData, states, 0);

            }
        }

        // Ends the one-time restore mode, so the next call draws normally.
        isSaved = 0;
    }

    /// <summary>
    /// Handles the player's answer on the revival page. clickType 0 gives up and runs the full
    /// death ending; 1 asks for a reward video whose result arrives in CllBlack. Any other value
    /// does nothing.
    /// </summary>
    public void IsRevivalClickFunc(JsonData data, int[] states, int clickType)
    {
        Debug.Log(clickType);
        switch (clickType)
        {
            case 0:
                // The death steps below match RanderList's type "1" ending, except for the
                // jiyuanTips flag, which is not set here.
                isLive = false;
                //跳转至左侧 关闭重开
                _rectTransform.offsetMin = new Vector2(50f, 150f);
                //删除存档
                LocalDataMgr.Instance.SavePlayingSaveData("");
                //删除移除ID的缓存
                if (TempRemoveId != null)
                {
                    TempRemoveId.Clear();
                    LocalDataMgr.Instance.WriteLoaclPath("TempData.dat", JsonMapper.ToJson(TempRemoveId));
                }

                Debug.Log("玩家死亡，游戏结束");

                // The analytics key depends on the package and world: the test package gives
                // "tapTest", the fantasy scene gives "mofa", the cultivation world gives "xiuxian"
                // with the profession, and anything else gives "xiuxian" with a fixed value.
                DeathProfession = DicProfession.FindProfessionDic(PlayerMod.isProfession);
                Dictionary<string, string> deathParams = new Dictionary<string, string>();
                 //玩家死亡的属性
                if (GameMgr.Instance.isTestPackage)
                {
                    deathParams["tapTest"] = DeathProfession;
                }
                else if (GameMgr.Instance.IsNewFantasyWorldScene())
                {
                    deathParams["mofa"] = DeathProfession;
                }
                else if (GameMgr.Instance.WHICHWORLD == Utility.WorldType.CultivationWorld)
                {
                    deathParams["xiuxian"] = DeathProfession;
                }
                else
                {
                    deathParams["xiuxian"] = "mofaDie";
                }
                UmengMgr.Instance.PlayerDeadType(deathParams);

                //彻底清除临时天赋
                TalentList.tempList.Clear();
                TalentList.talentList.Clear();

                GameMgr.Instance.HuManLose.SetActive(true);
                _isTouch = false;
                _endView.SetActive(true);
                OverGameSc.age = PlayerMod.atYear;
                OverGameSc.overGameContent = data["tag"].ToString();
                OverGameSc.gameOverJudg = true;
                OverGameSc.victoryJudgment = false;

                // Invoke finds the method by its name as a string, so renaming OffHuManEnd breaks
                // this call silently.
                Invoke("OffHuManEnd", 2.5f);
                StartCoroutine(UploadCanvas());
                _Modal._titleValue = data["tag"].ToString();
                _Modal._contentValue = ArithmeticMgr.getNumber.ToString();
                _Modal.OpenModal();

                //完成对应世界的一把
                if (GameMgr.Instance.choseWorldData.PlayingNum < 5)
                {
                    GameMgr.Instance.choseWorldData.PlayingNum++;
                    LocalDataMgr.Instance.SaveChoseWorldData(GameMgr.Instance.choseWorldData);
                }

                //彻底清除临时天赋
                GameMgr.Instance.CurXiuTalentsList.Clear();
                GameMgr.Instance.CurMagTalentsList.Clear();

                // The award applies only when the switch is on, the event count is above the
                // trigger and the award frequency is below its limit. The int form of Random.Range
                // excludes its upper bound, so the value is 20 to 29.
                if (GameMgr.Instance.awardSwitch && GameMgr.Instance.playerSaveData.playEventNumber > GameMgr.Instance.awardData.triggerNum
                    && GameMgr.Instance.playerSaveData.awardFrequency < GameMgr.Instance.awardData.frequency)
                {
                    GameMgr.Instance.playerSaveData.localAwardNumber = UnityEngine.Random.Range(20, 30);
                    GameMgr.Instance.playerSaveData.playEventNumber = 0;

                }



                // Removes the revival page a moment after the death UI is shown.
                Destroy(revivalPage, 0.2f);
                break;

            case 1:
                // The ad type set here is what CllBlack checks before it grants the revival.
                revivalData = data;
                //播放视频
                GameMgr.Instance.AdType = (int)AdType.AdGameRevival;
                ADMgr.Instance.LoadRewardVideoAd("YOUR_REWARD_VIDEO_AD_ID");


                break;

            default:

                break;
        }

    }

    /// <summary>
    /// 回调复活
    /// </summary>
    private void CllBlack(bool isOk)
    {
        // The ad callback can run off the main thread, so all work is sent to the main thread
        // through UnityMainThread. Only a successful callback for the revival ad type revives;
        // every other callback ends the life through case 0 of IsRevivalClickFunc.
        if (isOk && GameMgr.Instance.AdType == (int)AdType.AdGameRevival)
        {
            UnityMainThread.Execute(() =>
            {
                // Setting isRevival to 1 lets each life revive only once, because RanderList
                // offers the revival page only while it is 0; it is also saved with the game.
                isRevival = 1;
                _isTouch = true;
                // The algorithm restarts from the event that was saved when the scene opened if
                // there was one, and otherwise from the current event; the true argument marks
                // this as a revival.
                if (_curYearsData != "0")
                {
                    ArithmeticMgr.AlgStart(JsonMapper.ToObject(_curYearsData), true); //读档算法
                }
                else
                {
                    ArithmeticMgr.AlgStart(_mainData, true); //读档算法
                }
                // 统计看视频复活
                Dictionary<string, string> revivalParams = new Dictionary<string, string>();
                if (GameMgr.Instance.isTestPackage)
                {
                    revivalParams["tapTest"] = "fuhuo";
                }
                else if (GameMgr.Instance.IsNewFantasyWorldScene())
                {
                    revivalParams["mofa"] = "fuhuo";
                }
                else
                {
                    revivalParams["xiuxian"] = "fuhuo";
                }
                UmengMgr.Instance.RewardAD(revivalParams);
                UmengMgr.Instance.submit_payment("复活");


                // Dequeues the next event and its attributes together, and appends the revival
                // marker to the text so the card shows that this stage was revived.
                JsonData nextEvent = ArithmeticMgr.randerList.Dequeue(); //将数据送进队列中大首位
                states = ArithmeticMgr.attributeQueue.Dequeue();
                string revivalMarker = "【你在此阶段复活成功】";

                nextEvent["content"] = nextEvent["content"]?.ToString() + revivalMarker;
                _mainData = nextEvent;
                // Goes straight to RenderToData, so the event after a revival is shown without
                // RanderList's type dispatch.
                RenderToData(_mainData, states, 0);
                Destroy(revivalPage, 0.2f);
            });
        }
        else
        {
            UnityMainThread.Execute(() =>
            {
                IsRevivalClickFunc(_mainData, states, 0);
            });

        }
    }

    /// <summary>
    /// 算法数据进行展示
    /// </summary>
    /// <param name="data">事件数据</param>
    private void RanderList(JsonData data, int[] states, int type = 0)
    {
        // After a revival, the marker that CllBlack appended is removed again, so it does not
        // build up on events that are saved and restored.
        if (isRevival == 1)
        {
            if (data["content"].ToString().Contains("【你在此阶段复活成功】"))
            {
                data["content"] = Regex.Replace(data["content"].ToString(), "【你在此阶段复活成功】", string.Empty, RegexOptions.Compiled);
            }
        }

        // Type "0" is a normal event, "1" is death, "2" is victory and "9" is a broken event. Any
        // other type renders nothing.
        switch (data["type"].ToString())
        {
            case "0":
                RenderToData(data, states, type);


                break;

            case "1":
                RenderToData(data, states, type);

                // A death event offers revival only if this life has not revived yet, its id is
                // not in DeadIdList, and the world is 2. Otherwise the life ends at once.
                if (isRevival == 0 && !GameMgr.Instance.DeadIdList.Contains(data["id"].ToString()) && GameMgr.Instance.WorldIndex == 2)
                {
                    // The Revival component gets the event and its states and reports the player's
                    // answer back through IsRevivalClickFunc.
                    revivalPage = Instantiate(revivalObj, transform);
                    Revival revival = revivalPage.GetComponent<Revival>();
                    revival.data = data;
                    revival.states = states;
                    revival.InitCompont(GameMgr.Instance.WorldIndex);

                }
                else
                {
                    isLive = false;
                    //跳转至左侧 关闭重开
                    _rectTransform.offsetMin = new Vector2(50f, 150f);

                    //删除存档
                    LocalDataMgr.Instance.SavePlayingSaveData("");
                    //删除移除ID的缓存
                    if (TempRemoveId != null)
                    {
                        TempRemoveId.Clear();
                        LocalDataMgr.Instance.WriteLoaclPath("TempData.dat", JsonMapper.ToJson(TempRemoveId));
                    }

                    Debug.Log("玩家死亡，游戏结束");

                    DeathProfession = DicProfession.FindProfessionDic(PlayerMod.isProfession);
                    Dictionary<string, string> deathParams = new Dictionary<string, string>();
                    //玩家死亡的属性
                    if (GameMgr.Instance.isTestPackage)
                    {
                        deathParams["tapTest"] = DeathProfession;
                    }
                    else if (GameMgr.Instance.IsNewFantasyWorldScene())
                    {
                        deathParams["mofa"] = DeathProfession;
                    }
                    else if (GameMgr.Instance.WHICHWORLD == Utility.WorldType.CultivationWorld)
                    {
                        deathParams["xiuxian"] = DeathProfession;
                    }
                    else
                    {
                        deathParams["xiuxian"] = "mofaDie";
                    }
                    UmengMgr.Instance.PlayerDeadType(deathParams);

                    //彻底清除临时天赋
                    TalentList.tempList.Clear();
                    TalentList.talentList.Clear();

                    GameMgr.Instance.HuManLose.SetActive(true);
                    _isTouch = false;
                    _endView.SetActive(true);
                    OverGameSc.age = PlayerMod.atYear;
                    OverGameSc.overGameContent = data["tag"].ToString();
                    OverGameSc.gameOverJudg = true;
                    OverGameSc.victoryJudgment = false;
                    Invoke("OffHuManEnd", 2.5f);
                    StartCoroutine(UploadCanvas());
                    _Modal._titleValue = data["tag"].ToString();
                    _Modal._contentValue = ArithmeticMgr.getNumber.ToString();
                    _Modal.OpenModal();

                    //一命呜呼的时候
                    if (GameMgr.Instance.choseWorldData.PlayingNum < 5)
                    {
                        GameMgr.Instance.choseWorldData.PlayingNum += 1;
                        LocalDataMgr.Instance.SaveChoseWorldData(GameMgr.Instance.choseWorldData);
                    }

                    //彻底清除临时天赋
                    GameMgr.Instance.CurXiuTalentsList.Clear();
                    GameMgr.Instance.CurMagTalentsList.Clear();


                    if (GameMgr.Instance.awardSwitch && GameMgr.Instance.playerSaveData.playEventNumber > GameMgr.Instance.awardData.triggerNum
                        && GameMgr.Instance.playerSaveData.awardFrequency < GameMgr.Instance.awardData.frequency)
                    {
                        GameMgr.Instance.playerSaveData.localAwardNumber = UnityEngine.Random.Range(20, 30);
                        GameMgr.Instance.playerSaveData.playEventNumber = 0;
                        // Only this death path sets jiyuanTips when the award applies.
                        GameMgr.Instance.jiyuanTips = true;

                    }
                }

                break;

            case "2":


                _rectTransform.offsetMin = new Vector2(50f, 150f);

                isLive = false;
                Debug.Log("胜利，游戏结束");
                //删除存档
                LocalDataMgr.Instance.SavePlayingSaveData("");
                //删除移除ID的缓存
                if (TempRemoveId != null)
                {
                    TempRemoveId.Clear();
                    LocalDataMgr.Instance.WriteLoaclPath("TempData.dat", JsonMapper.ToJson(TempRemoveId));
                }
                LocalDataMgr.Instance.WriteLoaclPath("TempData.dat", JsonMapper.ToJson(TempRemoveId));
                // A victory records the age from the event's own years field, not from
                // PlayerMod.atYear, and hides the win overlay after 2.5 s.
                OverGameSc.age = int.Parse(data["years"].ToString());
                OverGameSc.overGameContent = data["tag"].ToString();
                OverGameSc.gameOverJudg = true;
                OverGameSc.victoryJudgment = true;

                //彻底清除临时天赋
                TalentList.tempList.Clear();
                TalentList.talentList.Clear();

                RenderToData(data, states, type);
                GameMgr.Instance.HuManWin.SetActive(true);
                _isTouch = false;
                _endView.SetActive(true);
                Invoke("OffHuMan", 2.5f);
                StartCoroutine(UploadCanvas());
                _Modal._titleValue = data["tag"].ToString();
                _Modal._contentValue = ArithmeticMgr.getNumber.ToString();
                _Modal.OpenModal();

                //完成对应世界的一把
                if (GameMgr.Instance.choseWorldData.PlayingNum < 5)
                {
                    GameMgr.Instance.choseWorldData.PlayingNum += 1;
                    LocalDataMgr.Instance.SaveChoseWorldData(GameMgr.Instance.choseWorldData);
                }

                //彻底清除临时天赋
                GameMgr.Instance.CurXiuTalentsList.Clear();
                GameMgr.Instance.CurMagTalentsList.Clear();
                break;

            // The empty event is rewritten into a readable error card. Its yes/no texts are
            // cleared so RenderToData shows it as a plain card, and the life then ends through the
            // usual death steps.
            case "9":
                string errorStr = string.Format("【BUG警告：事件{0}为空，无法继续，请联系官方人员修改】", data["id"].ToString());
                data["content"] = errorStr;
                data["tag"] = "意外的死亡";
                data["yes"] = "";
                data["no"] = "";

                //跳转至左侧 关闭重开
                _rectTransform.offsetMin = new Vector2(50f, 150f);

                //删除存档
                LocalDataMgr.Instance.SavePlayingSaveData("");
                //删除移除ID的缓存
                if (TempRemoveId != null)
                {
                    TempRemoveId.Clear();
                    LocalDataMgr.Instance.WriteLoaclPath("TempData.dat", JsonMapper.ToJson(TempRemoveId));
                }

                isLive = false;

                DeathProfession = DicProfession.FindProfessionDic(PlayerMod.isProfession);
                Dictionary<string, string> errorDeathParams = new Dictionary<string, string>();
                //玩家死亡的属性
                if (GameMgr.Instance.isTestPackage)
                {
                    errorDeathParams["tapTest"] = DeathProfession;
                }
                else if (GameMgr.Instance.IsNewFantasyWorldScene())
                {
                    errorDeathParams["mofa"] = DeathProfession;
                }
                else if (GameMgr.Instance.WHICHWORLD == Utility.WorldType.CultivationWorld)
                {
                    errorDeathParams["xiuxian"] = DeathProfession;
                }
                else
                {
                    errorDeathParams["xiuxian"] = "mofaDie";
                }
                UmengMgr.Instance.PlayerDeadType(errorDeathParams);

                //彻底清除临时天赋
                TalentList.tempList.Clear();
                TalentList.talentList.Clear();

                RenderToData(data, states, type);
                GameMgr.Instance.HuManLose.SetActive(true);
                _isTouch = false;
                _endView.SetActive(true);
                OverGameSc.age = PlayerMod.atYear;
                OverGameSc.overGameContent = data["tag"].ToString();
                OverGameSc.gameOverJudg = true;
                OverGameSc.victoryJudgment = false;
                Invoke("OffHuManEnd", 2.5f);
                StartCoroutine(UploadCanvas());
                _Modal._titleValue = data["tag"].ToString();
                _Modal._contentValue = ArithmeticMgr.getNumber.ToString();
                _Modal.OpenModal();

                //一命呜呼的时候
                if (GameMgr.Instance.choseWorldData.PlayingNum < 5)
                {
                    GameMgr.Instance.choseWorldData.PlayingNum += 1;
                    LocalDataMgr.Instance.SaveChoseWorldData(GameMgr.Instance.choseWorldData);
                }

                //彻底清除临时天赋
                GameMgr.Instance.CurXiuTalentsList.Clear();
                GameMgr.Instance.CurMagTalentsList.Clear();

                if (GameMgr.Instance.awardSwitch && GameMgr.Instance.playerSaveData.playEventNumber > GameMgr.Instance.awardData.triggerNum
                    && GameMgr.Instance.playerSaveData.awardFrequency < GameMgr.Instance.awardData.frequency)
                {
                    GameMgr.Instance.playerSaveData.localAwardNumber = UnityEngine.Random.Range(20, 30);
                    GameMgr.Instance.playerSaveData.playEventNumber = 0;

                }
                break;

            default:

                break;
        }
    }

    /// <summary>
    /// 数据转换
    /// </summary>
    /// <param name="data">事件数据</param>
    private void RenderToData(JsonData data, int[] state, int type = 0)
    {

        // An event with yes or no empty becomes a plain card; only events with both answers become
        // choice cards.
        if (data == null) return;
        if (data["yes"].ToString().Equals("") || data["no"].ToString().Equals(""))
        {
            // The age prefix is shown only for events whose pid matches the current world id;
            // other events get an empty title.
            if (int.Parse(data["pid"].ToString()) != GameMgr.Instance.WORLDID) 
            {
                _msgClass_title.text = "";
            }
            else
            {
                _msgClass_title.text = string.Format("{0}岁：", PlayerMod.atYear);

            }

            _msgClass_content.text = data["content"].ToString();
            // The texts were set on the template just before, so the new clone starts with them.
            MsgClassBtnCtrl msgBtn = Instantiate(_msgClass, _scrollContent.transform).GetComponent<MsgClassBtnCtrl>();

            // A non-empty author turns on the author block, which has like and dislike counts and
            // the event id for votes on that card.
            if (data["author"].ToString() != "")
            {
                msgBtn._id = int.Parse(data["id"].ToString());
                msgBtn._has.gameObject.SetActive(true);
                msgBtn._authorText.text = string.Format("来自制作者：{0}", data["author"].ToString());
                msgBtn._disLikeNum.text = data["dislike"].ToString();
                msgBtn._likeNum.text = data["like"].ToString();
            }
            else
            {
                msgBtn._has.gameObject.SetActive(false);
            }

        }
        else
        {
            // Tapping is turned off until a choice button is pressed, so a tap cannot skip the
            // decision.
            _isTouch = false;
            if (int.Parse(data["pid"].ToString()) != GameMgr.Instance.WORLDID)  
            {
                _msgClass_btn_title.text = "";
            }
            else
            {
                _msgClass_btn_title.text = string.Format("{0}岁：", PlayerMod.atYear);

            }
            _msgClass_btn_content.text = data["content"].ToString();

            // Only the text before the first '-' is shown on each button; "Run-5" would show
            // "Run", and text without '-' is shown whole.
            string[] yesStr = data["yes"].ToString().Split('-');
            string[] noStr = data["no"].ToString().Split('-');
            _msgClass_btn_yes_text.text = yesStr[0];
            _msgClass_btn_no_text.text = noStr[0];
            GameObject choiceCard = Instantiate(_msgClass_btn, _scrollContent.transform);
            MsgClassBtnCtrl msgBtn = choiceCard.GetComponent<MsgClassBtnCtrl>();
            if (data["author"].ToString() != "")
            {
                msgBtn._id = int.Parse(data["id"].ToString());
                msgBtn._has.gameObject.SetActive(true);
                msgBtn._authorText.text = string.Format("来自制作者：{0}", data["author"].ToString());
                msgBtn._disLikeNum.text = data["dislike"].ToString();
                msgBtn._likeNum.text = data["like"].ToString();
            }
            else
            {
                msgBtn._has.gameObject.SetActive(false);
            }
            choiceCard.transform.Find("Ctrl/Yes_Btn").GetComponent<Button>().onClick.AddListener(ClickBtnYes);
            choiceCard.transform.Find("Ctrl/No_Btn").GetComponent<Button>().onClick.AddListener(ClickBtnNo);
            // These fields always point to the newest choice card, which is the one ClickBtnYes
            // and ClickBtnNo change.
            _ctrlView = choiceCard.transform.Find("Ctrl").gameObject;
            _clicked_Text = choiceCard.transform.Find("Clicked_Text").gameObject;
            _ctrlView.SetActive(true);
            _clicked_Text.SetActive(false);
        }
        localYears = int.Parse(data["years"].ToString());
        // states needs at least eight entries, because indexes 0 to 7 fill the eight attribute
        // labels.
        _str.text = state[0].ToString();
        _wit.text = state[1].ToString();
        _mag.text = state[2].ToString();
        _fam.text = state[3].ToString();
        _phy.text = state[4].ToString();
        _lick.text = state[5].ToString();
        _agi.text = state[6].ToString();
        _charm.text = state[7].ToString();
        StartCoroutine(UploadCanvas());
        //觉醒人物的判定
        if (data["picture"] == null || data["picture"].ToString() == "0" || data["picture"].ToString() == "")
        { return; }
        else
        {
            BaiLuoZhuFunc(int.Parse(data["picture"].ToString()), data);
        }
    }
    /// <summary>
    /// 点击按钮
    /// </summary>
    private void ClickBtnYes()
    {


        // Tells the algorithm which answer was picked before GetData runs the next draw.
        ArithmeticMgr.playerChose = true;
        _ctrlView.SetActive(false);
        _clicked_Text.SetActive(true);
        string[] yesStr;
        // After a revival in a session that began from a save, the button text comes from the yes
        // field of the event saved when the scene opened.
        if (isRevival == 1 && _curYearsData != "0") 
        {
             yesStr = JsonMapper.ToObject(_curYearsData)["yes"].ToString().Split('-');
        }
        else 
        {
             yesStr = _mainData["yes"].ToString().Split('-');
        }
        _clicked_Text.transform.Find("Text").GetComponent<Text>().text = yesStr[0];
        // GetData runs one frame later, inside Click; _isTouch is turned on at once so taps work
        // again.
        StartCoroutine(Click());
        _isTouch = true;
    }
    private void ClickBtnNo()
    {
        ArithmeticMgr.playerChose = false;
        _ctrlView.SetActive(false);
        _clicked_Text.SetActive(true);
        string[] noStr;
        if (isRevival == 1 && _curYearsData != "0")
        {
            noStr = JsonMapper.ToObject(_curYearsData)["no"].ToString().Split('-');
        }
        else
        {
            noStr = _mainData["no"].ToString().Split('-');
        }
        _clicked_Text.transform.Find("Text").GetComponent<Text>().text = noStr[0];
        StartCoroutine(Click());
        _isTouch = true;
    }

    IEnumerator Click()
    {
        // Yielding a plain value waits one frame before the next event is drawn.
        yield return 1;
        GetData();
    }

    /// <summary>
    /// Clicked画面 （点击画面）
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // A tap advances the feed only when touch is enabled and at least 0.5 s has passed since
        // the last tap that advanced it; it then resets the cooldown.
        if (_isTouch == true)
        {
            if (_CdFlag == true)
            {
                GetData();
                _CdFlag = false;
                _CdValue = 0;
            }
        }
    }

    public GameObject revivalObj;
    /// <summary>
    /// The revival page spawned by RanderList; the death and revival paths destroy it after 0.2 s.
    /// </summary>
    private GameObject revivalPage;
    /// <summary>
    /// 0 until a revival succeeds and 1 after that; restored from the save, and 0 on each new
    /// component.
    /// </summary>
    private int isRevival; //是不是复活，
    private JsonData revivalData; //复活数据

    /// <summary>
    /// 点击CD
    /// </summary>
    private void OnPointCdTime()
    {
        if (_CdFlag == false)
        {
            _CdValue += Time.deltaTime;
            // The cooldown fills up over frames; at 60 fps it goes past 0.5 s on about the 31st
            // frame.
            if (_CdValue > 0.5f)
            {
                _CdFlag = true;
            }
        }
    }

    /// <summary>
    /// 关闭金手指
    /// </summary>
    private void OffHuMan()
    {
        // Called by name through Invoke 2.5 s after a victory.
        GameMgr.Instance.HuManWin.SetActive(false);
    }
    private void OffHuManEnd()
    {
        // Called by name through Invoke 2.5 s after a death.
        GameMgr.Instance.HuManLose.SetActive(false);
    }
    /// <summary>
    /// 白
    /// </summary>
    /// <param name="picture"></param>
    private void BaiLuoZhuFunc(int picture, JsonData data)
    {
        // picture 1 plays the head animation; picture 2 only writes a log message; any other value
        // does nothing.
        switch (picture)
        {
            case 1:
                BaiFunc(data);
                break;
            case 2:
                print("2觉醒白洛竹");
                break;

        }

    }

    private void BaiFunc(JsonData data)
    {
        // Taps are blocked while the head animation plays. A plain card unblocks them after 3.5 s
        // through OffTouch; a choice card stays blocked until a button is pressed.
        Instantiate(GameMgr.Instance.HeadAnim, this.transform);
        _isTouch = false;
        if (data["yes"].ToString().Equals("") || data["no"].ToString().Equals(""))
        {
            Invoke("OffTouch", 3.5f);
        }
        else
        {
            _isTouch = false;
        }
    }
    private void OffTouch()
    {
        _isTouch = true;
    }
    private void AudioFunc(bool isplay)
    {
        if (isplay)
        {
            // World 1 plays one music track and every other world plays the other; stopping always
            // stops both, so neither one keeps playing after the panel closes.
            if(GameMgr.Instance.WorldIndex == 1)
            {
                transform.parent.parent.parent.Find("Audio/MofaAudio").GetComponent<AudioSource>().Play();
            }
            else
            {
                transform.parent.parent.parent.Find("Audio/XiuXianAudio").GetComponent<AudioSource>().Play();
            }
            
        }
        else
        {
            transform.parent.parent.parent.Find("Audio/MofaAudio").GetComponent<AudioSource>().Stop();

            transform.parent.parent.parent.Find("Audio/XiuXianAudio").GetComponent<AudioSource>().Stop();
        }

    }
}
