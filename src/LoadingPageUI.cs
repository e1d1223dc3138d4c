/*
 * Loads world and talent data at startup and switches the game to the Start state when done. The
 * HK scene reads four bundled files from streaming assets. Elsewhere GetAppVersion fetches the
 * server's versions and starts a chain of callbacks: xiuxian world, xiuxian talents, magic world,
 * then magic talents. Each set is downloaded and written to persistentDataPath when the server
 * version is higher than the one in _gameSystem; otherwise the cached file is read. On failure the
 * chain sets HttpError, isReadLoacl and isEnd, and Update fills the slider and then moves to
 * Start. OnDisable saves _gameSystem so new versions persist, and a separate request pair sets the
 * reward switch.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPageUI : MonoBehaviour
{
    private Slider slider;

    private Text text;

    private float _progress;

    private double _resLength;

    private string _res;

    /// <summary>
    /// Set only on failure paths; while true and the slider is below 1, Update animates the slider
    /// itself instead of mirroring a progress value.
    /// </summary>
    private bool isReadLoacl;

    /// <summary>
    /// Together with isReadLoacl, lets Update switch to Start once the animated slider reaches 1.
    /// </summary>
    private bool isEnd;

    private string appVersion;

    private static LoadingPageUI Instance;

    /// <summary>
    /// The three versions below come from the server reply in GetAppVersion. They are compared as
    /// floats with strings in _gameSystem and written back there after a successful download.
    /// </summary>
    private float MagicVersion;

    private float XiuXianTalentVersion;

    private float MagicTalentVersion;

    public static LoadingPageUI GetInsance => Instance;

    private void Awake()
    {
        // The static reference is set in Awake, so GetInsance returns the most recently awakened
        // instance.
        Instance = this;
        slider = base.transform.Find("Loding/Slider").GetComponent<Slider>();
        slider.value = 0f;
        text = base.transform.Find("Text").GetComponent<Text>();
        appVersion = Application.version;
    }

    private void Start()
    {
        UmengMgr.Instance.Init();
        if (GameMgr.Instance.scene.name == "HK")
        {
            // An empty result leaves the GameMgr value unchanged; length is not used. The HK
            // branch sets Start directly, with no version checks.
            LocalDataMgr.Instance.ReadStreamingAssetsData("HK/xiuxian_world.txt", out double length, out string res);
            if (res != "")
            {
                GameMgr.Instance.XiuxianWorldDara = res;
            }
            LocalDataMgr.Instance.ReadStreamingAssetsData("HK/xiuxian_talents.txt", out length, out res);
            if (res != "")
            {
                GameMgr.Instance.GetXiuXianRes = res;
            }
            LocalDataMgr.Instance.ReadStreamingAssetsData("HK/mofa_world.txt", out length, out res);
            if (res != "")
            {
                GameMgr.Instance.MagicWorldData = res;
            }
            LocalDataMgr.Instance.ReadStreamingAssetsData("HK/mofa_talents.txt", out length, out res);
            if (res != "")
            {
                GameMgr.Instance.GetMagicRes = res;
            }
            GameMgr.Instance._gameStates = Utility.GameStates.Start;
        }
        else
        {
            GetAppVersion();
        }
        DicProfession.InitXiuXianProfession();
        // The fantasy scene turns the award switch off without asking the server; other scenes
        // fetch it.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            GameMgr.Instance.awardSwitch = false;
        }
        else
        {
            RedBagHttpPost();
        }
    }

    private void OnEnable()
    {
        // A restart downloads the xiuxian world again with the stored version, so the version is
        // not raised, then continues the chain through SwichWorldTalents(1).
        if (GameMgr.Instance.IsResart == 1)
        {
            GetWorldData(float.Parse(GameMgr.Instance._gameSystem.version));
        }
    }

    private void Update()
    {
        if (slider.value < 1f && isReadLoacl)
        {
            // From 0, a rate of 0.3 per second fills the slider in about 3.3 s.
            slider.value += Time.deltaTime * 0.3f;
            if (slider.value >= 1f && isEnd)
            {
                GameMgr.Instance._gameStates = Utility.GameStates.Start;
            }
        }
        else if (GameMgr.Instance.scene.name == "HK")
        {
            slider.value = LocalDataMgr.Instance._steamingProgress;
        }
        else
        {
            slider.value = HttpRequest.Instance.progress;
        }
    }

    private void OnDisable()
    {
        // Persists the versions and sizes written by the download callbacks, so the next launch
        // compares against them.
        LocalDataMgr.Instance.SaveSystemData(JsonUtility.ToJson(GameMgr.Instance._gameSystem));
        base.transform.parent.parent.Find("Audio/LoginAudio").GetComponent<AudioSource>().Play();
    }

    private void GetAppVersion()
    {
        http request = new http();
        request.id = 11;
        slider.value = 0f;
        string url = ((!GameMgr.Instance.IsNewFantasyWorldScene()) ? Utility.XIUXIANEVENTSVERSION : Utility.XIUXIANEVENTSVERSION);
        HttpRequest.Instance.HttpPost(url, request, "POST", delegate(bool isOk, string res)
        {
            // An empty success response is handled as a failure, so loading still ends.
            if (isOk && res != "")
            {
                // Every field comes from the first element of the data array, and each one parses
                // the reply again.
                float worldVersion = float.Parse(JObject.Parse(res)["data"][0]["nowresions"].ToString());
                MagicVersion = float.Parse(JObject.Parse(res)["data"][0]["mofaresions"].ToString());
                XiuXianTalentVersion = float.Parse(JObject.Parse(res)["data"][0]["nowtalent"].ToString());
                MagicTalentVersion = float.Parse(JObject.Parse(res)["data"][0]["mofatalent"].ToString());
                GameMgr.Instance.GetNotice = JObject.Parse(res)["data"][0]["notice"].ToString();
                // delid is a comma list added to DeadIdList, e.g. "3,7" adds "3" and "7"; an empty
                // value adds one empty entry.
                string[] deleteIds = JObject.Parse(res)["data"][0]["delid"].ToString().Split(',');
                GameMgr.Instance.DeadIdList.AddRange(deleteIds);
                // The fantasy scene goes straight to the magic checks and skips the xiuxian world
                // and talents.
                if (GameMgr.Instance.IsNewFantasyWorldScene())
                {
                    GetMagicAppVersion();
                }
                else if (compareVersion(appVersion, "1.1.5"))
                {
                    // Downloads only when the server version is newer, e.g. 1.3 against stored
                    // "1.2"; otherwise the cached Xiuxian.dat written by GetWorldData is used.
                    if (worldVersion > float.Parse(GameMgr.Instance._gameSystem.version))
                    {
                        GetWorldData(worldVersion);
                    }
                    else
                    {
                        slider.value = 0f;
                        GameMgr.Instance.XiuxianWorldDara = LocalDataMgr.Instance.ReadLoaclPath(Application.persistentDataPath + "/Xiuxian.dat");
                        SwichWorldTalents(1);
                    }
                }
                else if (worldVersion > float.Parse(GameMgr.Instance._gameSystem.version))
                {
                    GetWorldDataOldUrl(worldVersion);
                }
                else
                {
                    slider.value = 0f;
                    GetMagicAppVersion();
                }
                return;
            }
            else
            {
                // Nothing is loaded on this path; loading ends through Update's timed fill and the
                // Start switch.
                Debug.LogError(res);
                slider.value = 0f;
                isReadLoacl = true;
                isEnd = true;
                GameMgr.Instance.HttpError = true;
            }
        });
    }

    private void GetMagicAppVersion()
    {
        // The fantasy and new-app branches do the same: download the magic world when newer,
        // otherwise read cached Magic.dat, then go on to the magic talents.
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            if (MagicVersion > float.Parse(GameMgr.Instance._gameSystem.MagicVersion))
            {
                GetMagicWorldData(MagicVersion);
                return;
            }
            slider.value = 0f;
            GameMgr.Instance.MagicWorldData = LocalDataMgr.Instance.ReadLoaclPath(Application.persistentDataPath + "/Magic.dat");
            SwichWorldTalents(0);
        }
        else if (compareVersion(appVersion, "1.1.5"))
        {
            if (MagicVersion > float.Parse(GameMgr.Instance._gameSystem.MagicVersion))
            {
                GetMagicWorldData(MagicVersion);
                return;
            }
            slider.value = 0f;
            GameMgr.Instance.MagicWorldData = LocalDataMgr.Instance.ReadLoaclPath(Application.persistentDataPath + "/Magic.dat");
            SwichWorldTalents(0);
        }
        else if (MagicVersion > float.Parse(GameMgr.Instance._gameSystem.MagicVersion))
        {
            // Older apps take the old endpoint when the magic version is newer; otherwise they
            // switch to Start without reading cached magic data.
            GetWorldDataOldUrl(MagicVersion);
        }
        else
        {
            slider.value = 0f;
            GameMgr.Instance._gameStates = Utility.GameStates.Start;
        }
    }

    /// <summary>
    /// The stored version is only raised after a good download, so after a failure the next launch
    /// still sees an older version and tries again. Both outcomes continue to the xiuxian talents.
    /// </summary>
    private void GetWorldData(float version)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("pid", Utility.XIUXIANWORLD.ToString());
        slider.value = 0f;
        HttpRequest.Instance.StartGet(Utility.XIUXIANTURL, parameters, "GET", delegate(bool isOk, string res)
        {
            if (isOk && res != "")
            {
                LocalDataMgr.Instance.WriteLoaclPath("Xiuxian.dat", res);
                GameMgr.Instance.XiuxianWorldDara = res;
                // The data size is stored as a string in _gameSystem next to the version.
                double dataSizeNow = LocalDataMgr.Instance.GetDataSizeNow(res);
                GameMgr.Instance._gameSystem.xiuXianDataSize = dataSizeNow.ToString();
                GameMgr.Instance._gameSystem.version = version.ToString();
                SwichWorldTalents(1);
                return;
            }
            else
            {
                Debug.LogError(res);
                slider.value = 0f;
                isReadLoacl = true;
                isEnd = true;
                GameMgr.Instance.HttpError = true;
                SwichWorldTalents(1);
            }
        });
    }

    /// <summary>
    /// Same as GetWorldData, but for the magic world, with Magic.dat and the magic fields, and it
    /// continues to the magic talents.
    /// </summary>
    private void GetMagicWorldData(float version)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("pid", Utility.MAGICWORLD.ToString());
        slider.value = 0f;
        HttpRequest.Instance.StartGet(Utility.MOFAEVENTSVERSION, parameters, "GET", delegate(bool isOk, string res)
        {
            if (isOk && res != "")
            {
                LocalDataMgr.Instance.WriteLoaclPath("Magic.dat", res);
                GameMgr.Instance.MagicWorldData = res;
                double dataSizeNow = LocalDataMgr.Instance.GetDataSizeNow(res);
                GameMgr.Instance._gameSystem.magicDataSize = dataSizeNow.ToString();
                GameMgr.Instance._gameSystem.MagicVersion = version.ToString();
                SwichWorldTalents(0);
                return;
            }
            else
            {
                Debug.LogError(res);
                slider.value = 0f;
                isReadLoacl = true;
                isEnd = true;
                GameMgr.Instance.HttpError = true;
                SwichWorldTalents(0);
            }
        });
    }

    private void GetWorldDataOldUrl(float version)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        // The pid comes from the current WORLDID rather than a fixed world constant.
        parameters.Add("pid", GameMgr.Instance.WORLDID.ToString());
        slider.value = 0f;
        HttpRequest.Instance.StartGet(Utility.UCOMMIT, parameters, "POST", delegate(bool isOk, string res)
        {
            if (isOk && res != "")
            {
                LocalDataMgr.Instance.WriteLoaclPath("Xiuxian.dat", res);
                double dataSizeNow = LocalDataMgr.Instance.GetDataSizeNow(res);
                GameMgr.Instance._gameSystem.xiuXianDataSize = dataSizeNow.ToString();
                GameMgr.Instance._gameSystem.version = version.ToString();
                // The state is set to Start before the chain continues with GetMagicAppVersion.
                GameMgr.Instance._gameStates = Utility.GameStates.Start;
                GetMagicAppVersion();
                return;
            }
            else
            {
                Debug.LogError(res);
                slider.value = 0f;
                isReadLoacl = true;
                isEnd = true;
                GameMgr.Instance.HttpError = true;
                GetMagicAppVersion();
            }
        });
    }

    private bool compareVersion(string version1, string version2)
    {
        // Application.version must be a form System.Version can parse, such as "1.2.0", or the
        // constructor throws.
        Version first = new Version(version1);
        Version second = new Version(version2);
        if (first >= second)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Signed request for the xiuxian talents. Unlike the world downloads, an empty successful
    /// reply is accepted and written. Both outcomes go on to the magic checks.
    /// </summary>
    public void HttpsTalentData()
    {
        string timeStamps = Utility.GetTimeStamps();
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("sign", Utility.UserMd5Post(timeStamps, isNewWorld: false));
        parameters.Add("time", timeStamps);
        HttpRequest.Instance.HttpPost(Utility.XIUXIANTALENTS, parameters, "POST", delegate(bool isOk, string res)
        {
            if (isOk)
            {
                LocalDataMgr.Instance.WriteLoaclPath("XiuXianTalents.dat", res);
                GameMgr.Instance.GetXiuXianRes = res;
                GameMgr.Instance._gameSystem.XiuXianTalentVersion = XiuXianTalentVersion.ToString();
                slider.value = 1f;
                GetMagicAppVersion();
            }
            else
            {
                GetMagicAppVersion();
                Debug.LogError(res);
                slider.value = 0f;
                isReadLoacl = true;
                isEnd = true;
                GameMgr.Instance.HttpError = true;
            }
        });
    }

    /// <summary>
    /// Last step of the chain: it sets Start whether the download succeeds or fails.
    /// </summary>
    public void HttpsMagicTalentData()
    {
        string timeStamps = Utility.GetTimeStamps();
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("sign", Utility.UserMd5Post(timeStamps, isNewWorld: false));
        parameters.Add("time", timeStamps);
        HttpRequest.Instance.StartGet(Utility.MOHUANTURL, parameters, "GET", delegate(bool isOk, string res)
        {
            if (isOk)
            {
                LocalDataMgr.Instance.WriteLoaclPath("MohuanTalents.dat", res);
                GameMgr.Instance.GetMagicRes = res;
                GameMgr.Instance._gameSystem.MagicTalentVersion = MagicTalentVersion.ToString();
                slider.value = 1f;
                GameMgr.Instance._gameStates = Utility.GameStates.Start;
            }
            else
            {
                Debug.LogError(res);
                slider.value = 0f;
                isReadLoacl = true;
                isEnd = true;
                GameMgr.Instance.HttpError = true;
                GameMgr.Instance._gameStates = Utility.GameStates.Start;
            }
        });
    }

    /// <summary>
    /// id 0 handles the magic talents, 1 the xiuxian talents and 9 starts both requests at once;
    /// any other id does nothing.
    /// </summary>
    public void SwichWorldTalents(int id)
    {
        switch (id)
        {
        case 0:
            // Downloads when the server version is higher, e.g. 2.0 against stored "1.5";
            // otherwise it reads cached MohuanTalents.dat and ends the chain.
            if (MagicTalentVersion > float.Parse(GameMgr.Instance._gameSystem.MagicTalentVersion))
            {
                HttpsMagicTalentData();
                break;
            }
            GameMgr.Instance.GetMagicRes = LocalDataMgr.Instance.ReadLoaclPath(Application.persistentDataPath + "/MohuanTalents.dat");
            GameMgr.Instance._gameStates = Utility.GameStates.Start;
            break;
        case 1:
            if (XiuXianTalentVersion > float.Parse(GameMgr.Instance._gameSystem.XiuXianTalentVersion))
            {
                HttpsTalentData();
                break;
            }
            // Reads the cached talents, then continues to the magic checks, as the download path
            // does.
            GameMgr.Instance.GetXiuXianRes = LocalDataMgr.Instance.ReadLoaclPath(Application.persistentDataPath + "/XiuXianTalents.dat");
            GetMagicAppVersion();
            break;
        case 9:
            HttpsTalentData();
            HttpsMagicTalentData();
            break;
        }
    }

    /// <summary>
    /// Asks the reward switch for its status; only a status of "1" goes on to fetch the award data,
    /// and any other status or a failed request turns awardSwitch off.
    /// </summary>
    public void RedBagHttpPost()
    {
        HttpRedBag request = new HttpRedBag();
        string timeStamps = Utility.GetTimeStamps();
        request.id = 2;
        request.sign = Utility.UserMd5Post(timeStamps, isNewWorld: false);
        request.time = timeStamps;
        HttpRequest.Instance.HttpPost("https://game.example/app/rawardswitch/", request, "POST", delegate(bool isOk, string res)
        {
            if (isOk)
            {
                if (JsonMapper.ToObject(res)["data"]["status"].ToString() == "1")
                {
                    Debug.Log("请求开关为开");
                    RedBagHttpPostData();
                }
                else
                {
                    Debug.Log("请求开关为关");
                    GameMgr.Instance.awardSwitch = false;
                }
            }
            else
            {
                Debug.Log("请求开关失败");
                GameMgr.Instance.awardSwitch = false;
            }
        });
    }

    /// <summary>
    /// Copies four integers from the reply into a new RedEnvelopeRainSaveData and saves it;
    /// awardSwitch is only turned on after the save.
    /// </summary>
    public void RedBagHttpPostData()
    {
        HttpRedBagData request = new HttpRedBagData();
        string timeStamps = Utility.GetTimeStamps();
        request.sign = Utility.UserMd5Post(timeStamps, isNewWorld: false);
        request.time = timeStamps;
        HttpRequest.Instance.HttpPost("https://game.example/app/award/", request, "POST", delegate(bool isOk, string res)
        {
            if (isOk)
            {
                Debug.Log("请求开关数据成功");
                JsonData jsonData = JsonMapper.ToObject(res);
                GameMgr.Instance.awardData = new RedEnvelopeRainSaveData();
                GameMgr.Instance.awardData.triggerNum = int.Parse(jsonData["data"]["num"].ToString());
                GameMgr.Instance.awardData.frequency = int.Parse(jsonData["data"]["rnum"].ToString());
                GameMgr.Instance.awardData.wAwardPro = int.Parse(jsonData["data"]["waward"].ToString());
                GameMgr.Instance.awardData.gAwardPro = int.Parse(jsonData["data"]["gaward"].ToString());
                LocalDataMgr.Instance.SaveRedEnvelopeData(GameMgr.Instance.awardData);
                GameMgr.Instance.awardSwitch = true;
            }
            else
            {
                Debug.Log("请求开关数据失败");
                GameMgr.Instance.awardSwitch = false;
            }
        });
    }
}
