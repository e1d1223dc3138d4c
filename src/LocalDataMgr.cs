/*
 * Loads, seeds and saves the game's local state as files under Application.persistentDataPath,
 * keeping the live copies on GameMgr.Instance. Awake records the paths and publishes the instance;
 * Start then runs config, player, companion and daily-reset setup in that order. The player,
 * companion, world and award save methods write JSON and then reload the file into GameMgr, so
 * GameMgr ends up holding a freshly read object rather than the one passed in. LoadPlayerData,
 * LoadFriendsData, LoadRedEnvelopeData and LoadPlayingSaveData turn exceptions into null, while
 * LoadChoseWorldData rebuilds defaults instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class LocalDataMgr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Instance returns null until an object with this component has awoken, and the
    /// last one to wake replaces it.
    /// </summary>
    private static LocalDataMgr Inst;

    /// <summary>
    /// Copied from Application.streamingAssetsPath in Awake; GetDataSizeForPath uses it when
    /// pathIndex is 1.
    /// </summary>
    [HideInInspector]
    public string STEAMING_PATH;
    /// <summary>
    /// Root folder for the save files; names passed to WriteLoaclPath are combined onto it.
    /// </summary>
    [HideInInspector]
    public string PERSISTENT_PATH;
    /// <summary>
    /// Updated from the request's downloadProgress while ReadStreamingAssetsData waits, so it keeps
    /// the last value seen.
    /// </summary>
    [HideInInspector]
    public float _steamingProgress;
    public static LocalDataMgr Instance
    {
        get
        {
            return Inst;
        }
    }

    private void Awake()
    {
        // Publishing the instance in Awake, before any Start runs, lets other components call the
        // load and save methods from their own Start.
        Inst = this;
        STEAMING_PATH = Application.streamingAssetsPath;
        PERSISTENT_PATH = Application.persistentDataPath;

    }
    void Start()
    {
        // Order matters: DayForUpdata reads GameMgr.Instance.playerSaveData.upDateTime and,
        // outside the OldPackage new-player case, indexes friendsList[0] and [1], which the two
        // calls before it fill.
        CreateSystemConfigFile();
        InitPlayerSaveData();
        InitFriendsListData();
        DayForUpdata();
    }
    /// <summary>
    /// 如果Config文件不存在，写入默认数据
    /// </summary>
    private void CreateSystemConfigFile()
    {
        string savePath = string.Format("{0}/{1}", PERSISTENT_PATH, "Config.dat");
        // A missing Config.dat is seeded with version "1" and "0" elsewhere, written into
        // GameMgr's existing _gameSystem object, which must already be non-null.
        if (!Inst.IsPathHas(savePath))
        {
            //写入
            GameMgr.Instance._gameSystem.version = "1";
            GameMgr.Instance._gameSystem.MagicVersion = "0";
            GameMgr.Instance._gameSystem.XiuXianTalentVersion = "0";
            GameMgr.Instance._gameSystem.MagicTalentVersion = "0";
            GameMgr.Instance._gameSystem.xiuXianDataSize = "0";
            GameMgr.Instance._gameSystem.magicDataSize = "0";
            GameMgr.Instance._gameSystem.isRealName = "0";
            string saveStr = JsonUtility.ToJson(GameMgr.Instance._gameSystem);
            Inst.SaveSystemData(saveStr);
        }
        else
        {
            string saveStr = Inst.ReadSystemData();
            // An existing file replaces _gameSystem with the parsed object.
            GameMgr.Instance._gameSystem = JsonUtility.FromJson<GameSystem>(saveStr);
            // An empty MagicVersion or MagicTalentVersion resets every field to the seed values in
            // memory; this method does not save that reset.
            if (GameMgr.Instance._gameSystem.MagicVersion.Equals("") || GameMgr.Instance._gameSystem.MagicTalentVersion.Equals(""))
            {
                GameMgr.Instance._gameSystem.version = "1";
                GameMgr.Instance._gameSystem.MagicVersion = "0";
                GameMgr.Instance._gameSystem.XiuXianTalentVersion = "0";
                GameMgr.Instance._gameSystem.MagicTalentVersion = "0";
                GameMgr.Instance._gameSystem.xiuXianDataSize = "0";
                GameMgr.Instance._gameSystem.magicDataSize = "0";
                GameMgr.Instance._gameSystem.isRealName = "0";
            }
        }
    }

    /// <summary>
    /// 创建本地存储文件
    /// </summary>
    /// <param name="path"></param>
    public void CreatLocalPath(string path)
    {
        // File.Create returns an open stream; disposing it at once releases the handle so a
        // following File.WriteAllText can open the same file.
        File.Create(path).Dispose();
    }
    /// <summary>
    /// 读取本地谁文件夹
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public string ReadLoaclPath(string path)
    {
        // A missing file logs an error and returns an empty string instead of throwing, so callers
        // must treat "" as absent.
        if (!IsPathHas(path))
        {
            Debug.LogError("读取文件失败：" + path);
            return "";
        }
        return File.ReadAllText(path);
    }
    /// <summary>
    /// 写入本地文件夹
    /// </summary>
    /// <param name="pathName"></param>
    /// <param name="str"></param>
    public void WriteLoaclPath(string pathName, string str)
    {
        // pathName is relative and is combined onto PERSISTENT_PATH, so "Player.sav" lands beside
        // Config.dat.
        string savePath = Path.Combine(PERSISTENT_PATH, pathName);
        if (!IsPathHas(savePath))
        {
            CreatLocalPath(savePath);
        }
        // WriteAllText replaces the whole file, so each save overwrites the previous contents
        // rather than appending.
        File.WriteAllText(savePath, str);
    }
    /// <summary>
    /// 查看文件是否存在
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public bool IsPathHas(string path)
    {
        return File.Exists(path);
    }

    /// <summary>
    /// Reads a StreamingAssets file through UnityWebRequest rather than File APIs, and does not
    /// return until the download has finished.
    /// </summary>
    public void ReadStreamingAssetsData(string name, out double resLength, out string res)
    {
        UnityWebRequest unityWebRequest = UnityWebRequest.Get(new Uri(Path.Combine(Application.streamingAssetsPath, name)));
        unityWebRequest.downloadHandler = new DownloadHandlerBuffer();
        unityWebRequest.SendWebRequest();
        resLength = 0;
        res = "";
        // Busy-waits on the calling thread, copying downloadProgress into _steamingProgress on
        // each pass; no frame advances until the request is done.
        while (!unityWebRequest.isDone)
        {
            _steamingProgress = unityWebRequest.downloadProgress;
        }

        if (unityWebRequest.isDone)
        {
            // Size in kilobytes from downloaded bytes, rounded up: 1500 bytes give 1500/1024 ≈
            // 1.46, so 2.
            resLength = Math.Ceiling(unityWebRequest.downloadedBytes / 1024.0);
            res = unityWebRequest.downloadHandler.text;
        }
        // Disposing releases the request and its download handler after the text has been copied
        // out.
        unityWebRequest.Dispose();
    }

    /// <summary>
    /// 保存系统配置信息
    /// </summary>
    /// <param name="str"></param>
    public void SaveSystemData(string str)
    {
        // Overwrites Config.dat in full; CreateSystemConfigFile passes it the JSON of GameMgr's
        // _gameSystem.
        File.WriteAllText(Path.Combine(PERSISTENT_PATH, "Config.dat"), str);
    }

    /// <summary>
    /// 读取系统配置信息
    /// </summary>
    /// <returns></returns>
    public string ReadSystemData()
    {
        // File.ReadAllText throws if Config.dat is missing; CreateSystemConfigFile calls this only
        // after checking that the file exists.
        return File.ReadAllText(Path.Combine(PERSISTENT_PATH, "Config.dat"));
    }

    /// <summary>
    /// 读取两存储路径下的数据大小
    /// </summary>
    /// <param name="pathIndex"></param>
    /// <returns></returns>
    public double GetDataSizeForPath(int pathIndex, string pathName)
    {
        string path = "";
        // pathIndex 1 selects StreamingAssets and 2 the persistent folder; any other value leaves
        // path empty, which fails the existence check and returns 0.
        switch (pathIndex)
        {
            case 1:
                path = Path.Combine(STEAMING_PATH, pathName);
                break;
            case 2:
                path = Path.Combine(PERSISTENT_PATH, pathName);
                break;
            default:
                break;
        }
        if (!IsPathHas(path))
        {
            Debug.LogError("读取文件大小失败：" + path);
            return 0;
        }
        // Counts characters of the text, not bytes, rounded up to kilobytes: 2050 characters give
        // 2050/1024 ≈ 2.002, so 3.
        return Math.Ceiling(Inst.ReadLoaclPath(path).Length / 1024.0);
    }

    /// <summary>
    /// 获取指定数据大小（主要服务于服务器数据）
    /// </summary>
    /// <param name="res"></param>
    /// <returns></returns>
    public double GetDataSizeNow(string res)
    {
        // Same character-based rounding as GetDataSizeForPath, for text already in memory; an
        // empty string gives 0.
        return Math.Ceiling(res.Length / 1024.0);
    }

    #region 玩家数据存储

    /// <summary>
    /// 初始化玩家数据
    /// </summary>
    public void InitPlayerSaveData()
    {
        // Both branches below write a default record whose upDateTime is the next local midnight,
        // then reload it so GameMgr holds the parsed copy.
        string savePath = string.Format("{0}/{1}", PERSISTENT_PATH, "Player.sav");
        if (Inst.IsPathHas(savePath))
        {
            //有数据
            GameMgr.Instance.playerSaveData = LoadPlayerData();
            // LoadPlayerData returns null when parsing throws; the file is then overwritten with
            // defaults and its old contents are lost.
            if (GameMgr.Instance.playerSaveData == null)
            {
                //有数据，数据错的
                PlayerSaveData player = new PlayerSaveData
                {
                    powerAtt = 0,
                    wisdomAtt = 0,
                    physiqueAtt = 0,
                    familyAtt = 0,
                    level = 1,
                    unExperience = 0,
                    useProgressExp = 0,
                    attribute = 1,
                    resetUnmber = 1,
                    unUsedTime="0",
                    upDateTime=(DateTime.Today.AddHours(24)).ToString(),
                    getTalentsCount=1,
                    upDateTalentsCount=0
                };

                // Written and read back rather than assigned directly, so GameMgr holds exactly
                // what the file contains.
                WriteLoaclPath("Player.sav", JsonUtility.ToJson(player));
                GameMgr.Instance.playerSaveData = LoadPlayerData();
            }
        }
        else
        {
            //没有数据
            PlayerSaveData player = new PlayerSaveData
            {
                powerAtt = 0,
                wisdomAtt = 0,
                physiqueAtt = 0,
                familyAtt = 0,
                level = 1,
                unExperience = 0,
                useProgressExp = 0,
                attribute = 1,
                resetUnmber = 1,
                unUsedTime = "0",
                upDateTime = (DateTime.Today.AddHours(24)).ToString(),
                getTalentsCount = 1,
                upDateTalentsCount = 0
            };
            // firstInstall is set only here, when Player.sav did not exist; a broken file
            // rewritten above does not set it.
            PlayerPrefs.SetInt("firstInstall",1);
            WriteLoaclPath("Player.sav", JsonUtility.ToJson(player));
            GameMgr.Instance.playerSaveData = LoadPlayerData();
        }

    }

    /// <summary>
    /// 存储玩家数据
    /// </summary>
    /// <param name="playerSaveData"></param>
    public void SavePlayerData(PlayerSaveData playerSaveData)
    {
        // A null record returns without touching the file.
        if (playerSaveData == null) return;
        string res = JsonUtility.ToJson(playerSaveData);
        WriteLoaclPath("Player.sav",res);
        // After reloading, GameMgr.Instance.playerSaveData is a new object; references still held
        // to the old one no longer follow it.
        GameMgr.Instance.playerSaveData = LoadPlayerData();
    }

    /// <summary>
    /// 读取玩家数据
    /// </summary>
    /// <returns></returns>
    public PlayerSaveData LoadPlayerData()
    {
        string savePath = string.Format("{0}/{1}", PERSISTENT_PATH, "Player.sav");
        PlayerSaveData player;
        try
        {
            // A missing file makes ReadLoaclPath log and return "", and any exception from reading
            // or parsing is logged and turned into null.
            player = JsonUtility.FromJson<PlayerSaveData>(ReadLoaclPath(savePath));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            player = null;
        }

        return player;
    }
    /// <summary>
    /// 旧版本存储迁移
    /// </summary>
    public void ReadOldSavedData()
    {
        // Migrates a comma-separated Config.txt: field 4 is read as a level and field 5 as
        // experience, then the file is deleted so the merge happens once per file.
        var path = string.Format("{0}/Config.txt", Application.persistentDataPath);
        if (IsPathHas(path))
        {
            string savedText = File.ReadAllText(path);
            List<string> savedData = new List<string>(savedText.Split(","[0]));
            // The on-disk record is used for the level comparison while the changes go to
            // GameMgr's live copy, which InitPlayerSaveData must already have filled.
            var tempPlayerSaveData = LoadPlayerData();
            GameMgr.Instance.playerSaveData.powerAtt = 0;
            GameMgr.Instance.playerSaveData.wisdomAtt = 0;
            GameMgr.Instance.playerSaveData.physiqueAtt = 0;
            GameMgr.Instance.playerSaveData.familyAtt = 0;
            // Keeps the higher level: saved 3 and migrated 7 give 7, and attribute below then also
            // becomes 7.
            GameMgr.Instance.playerSaveData.level = Math.Max(tempPlayerSaveData.level, int.Parse(savedData[4]));
            // Experience is added, not replaced: 10 unused plus 5 migrated gives 15.
            GameMgr.Instance.playerSaveData.unExperience += int.Parse(savedData[5]);
            GameMgr.Instance.playerSaveData.attribute = GameMgr.Instance.playerSaveData.level;
            // Saving happens before deletion; fewer than six fields or a non-numeric field throws
            // earlier, leaving Config.txt in place.
            SavePlayerData(GameMgr.Instance.playerSaveData);
            File.Delete(path);
        }
    }
    #endregion

    #region 友谊列表数据存储   

    public void InitFriendsListData()
    {
        string savePath = string.Format("{0}/{1}", PERSISTENT_PATH, "FriendsShip.sav");
        // Existing companion data is loaded. A file that LoadFriendsData cannot read, or that holds
        // fewer than two companions, is handled as a missing one below.
        if (Inst.IsPathHas(savePath) && LoadFriendsData() != null)
        {
            // Loaded a second time because the check above does not keep its result.
            GameMgr.Instance.friendsSaveData = LoadFriendsData();
            // With OldPackage, having a companion file marks the player as not new, which sends
            // DayForUpdata down the branch that resets companions.
            if (GameMgr.Instance.OldPackage)
            {
                GameMgr.Instance.isNewPlayer = false;
            }
            // When the app version is "1.3.2", the companion at index 1 is reset once to unlocked
            // starting values, matching InitExceptFristRole with id 1; the UpDataFriendTwo
            // preference stops it from repeating.
            if (Application.version== "1.3.2"&&PlayerPrefs.GetInt("UpDataFriendTwo")!=1)
            {
                GameMgr.Instance.friendsSaveData.friendsList[1].id = 1;
                GameMgr.Instance.friendsSaveData.friendsList[1].whetherLock = 0;
                GameMgr.Instance.friendsSaveData.friendsList[1].localLevel = 0;
                GameMgr.Instance.friendsSaveData.friendsList[1].levelStage = 0;
                GameMgr.Instance.friendsSaveData.friendsList[1].giftNumber = 3;
                GameMgr.Instance.friendsSaveData.friendsList[1].watchAdvGiftNumber = 5;
                GameMgr.Instance.friendsSaveData.friendsList[1].giftNumberMax = 3;
                GameMgr.Instance.friendsSaveData.friendsList[1].localLevelHaveFavorability = 0;
                GameMgr.Instance.friendsSaveData.friendsList[1].localLevelAllFavorability = Utility.GetAllFavorability(0, 1);
                GameMgr.Instance.friendsSaveData.friendsList[1].entireLevelHaveFavorabilityFrist = 0;
                GameMgr.Instance.friendsSaveData.friendsList[1].entireLevelAllFavorabilityFrist = InitCalculateFavorability(0, 4, 1);
                GameMgr.Instance.friendsSaveData.friendsList[1].entireLevelHaveFavorabilitySecond = 0;
                GameMgr.Instance.friendsSaveData.friendsList[1].entireLevelAllFavorabilitySecond = InitCalculateFavorability(5, 12, 1);
                GameMgr.Instance.friendsSaveData.friendsList[1].entireLevelHaveFavorabilityThird = 0;
                GameMgr.Instance.friendsSaveData.friendsList[1].entireLevelAllFavorabilityThird = InitCalculateFavorability(13, 19, 1);
                // SaveFriendsData reloads friendsSaveData from disk, so GameMgr then holds the
                // patched values as read back.
                SaveFriendsData(GameMgr.Instance.friendsSaveData);
                PlayerPrefs.SetInt("UpDataFriendTwo",1);
            }
        }
        else
        {
            // With OldPackage no companion file is written; isNewPlayer = true makes DayForUpdata
            // skip every companion access, since none was loaded here.
            if (GameMgr.Instance.OldPackage)
            {
                GameMgr.Instance.isNewPlayer = true;
            }
            else
            {
                // Seeds two companions: id 0 with whetherLock 1, and id 1 through
                // InitExceptFristRole with whetherLock 0. LoadFriendsData rejects any list shorter
                // than two.
                FriendsSaveData friendsSaveData = new FriendsSaveData();
                //莉丝相关数据
                FriendsModel friendsModel = new FriendsModel
                {
                    id = 0,
                    whetherLock = 1,
                    localLevel = 0,
                    levelStage = 0,
                    giftNumber = 3,
                    watchAdvGiftNumber = 5,
                    giftNumberMax = 3,
                    localLevelHaveFavorability = 0,
                    localLevelAllFavorability = Utility.GetAllFavorability(0, 0),
                    entireLevelHaveFavorabilityFrist = 0,
                    entireLevelAllFavorabilityFrist = InitCalculateFavorability(0, 4, 0),
                    entireLevelHaveFavorabilitySecond = 0,
                    entireLevelAllFavorabilitySecond = InitCalculateFavorability(5, 12, 0),
                    entireLevelHaveFavorabilityThird = 0,
                    entireLevelAllFavorabilityThird = InitCalculateFavorability(13, 19, 0),
                };
                friendsSaveData.friendsList.Add(friendsModel);
                //艾露莎相关数据
                FriendsModel friendsModelTwo = new FriendsModel();
                InitExceptFristRole(friendsModelTwo, 1);
                friendsSaveData.friendsList.Add(friendsModelTwo);

                SaveFriendsData(friendsSaveData);
                GameMgr.Instance.friendsSaveData = LoadFriendsData();
            }

        }
    }
    /// <summary>
    /// Fills an existing model with starting values for the given id: whetherLock 0, level 0, three
    /// gifts out of three, five ad gifts, and favorability totals from InitCalculateFavorability.
    /// </summary>
    private void InitExceptFristRole(FriendsModel rolesModel, int id)
    {
        rolesModel.id = id;
        rolesModel.whetherLock = 0;
        rolesModel.localLevel = 0;
        rolesModel.levelStage = 0;
        rolesModel.giftNumber = 3;
        rolesModel.watchAdvGiftNumber = 5;
        rolesModel.giftNumberMax = 3;
        rolesModel.localLevelHaveFavorability = 0;
        // Total for level 0 alone; the three totals below cover levels 0–4, 5–12 and 13–19 with no
        // gaps.
        rolesModel.localLevelAllFavorability = Utility.GetAllFavorability(0, id);
        rolesModel.entireLevelHaveFavorabilityFrist = 0;
        rolesModel.entireLevelAllFavorabilityFrist = InitCalculateFavorability(0, 4, id);
        rolesModel.entireLevelHaveFavorabilitySecond = 0;
        rolesModel.entireLevelAllFavorabilitySecond = InitCalculateFavorability(5, 12, id);
        rolesModel.entireLevelHaveFavorabilityThird = 0;
        rolesModel.entireLevelAllFavorabilityThird = InitCalculateFavorability(13, 19, id);
    }

    /// <summary>
    /// 存储女性角色
    /// </summary>
    /// <param name="friendsSaveData"></param>
    public void SaveFriendsData(FriendsSaveData friendsSaveData)
    {
        // Pretty-printed JSON, unlike the player file; JsonUtility reads either form.
        string saveData = JsonUtility.ToJson(friendsSaveData, true);
        WriteLoaclPath("FriendsShip.sav", saveData);

        // GameMgr receives a freshly read object, so FriendsModel references taken before this
        // call point at the previous list.
        GameMgr.Instance.friendsSaveData = LoadFriendsData();
    }

    /// <summary>
    /// 读取女性角色数据列表
    /// </summary>
    /// <returns></returns>
    public FriendsSaveData LoadFriendsData()
    {
        string savePath = string.Format("{0}/{1}", PERSISTENT_PATH, "FriendsShip.sav");
        FriendsSaveData friendsSaveData;
        try
        {
            friendsSaveData = JsonUtility.FromJson<FriendsSaveData>(ReadLoaclPath(savePath));
            // Lists with fewer than two entries count as invalid, because callers index
            // friendsList[0] and [1] directly.
            if (friendsSaveData.friendsList.Count < 2)
            {
                friendsSaveData = null;
                return friendsSaveData;
            }
        }
        catch (Exception e)
        {
            // Any read or parse exception, including a null result reaching the count check, is
            // logged and becomes null.
            Debug.Log(e);
            friendsSaveData = null;
        }

        return friendsSaveData;
    }

    /// <summary>
    /// 计算指定等级区间的好感度总和
    /// </summary>
    /// <param name="minLevel"></param>
    /// <param name="maxLevel"></param>
    /// <returns></returns>
    private int InitCalculateFavorability(int minLevel, int maxLevel, int id)
    {
        int calculateNumber = 0;
        // Sums per-level totals over minLevel..maxLevel inclusive: (0, 4, id) adds
        // GetAllFavorability for levels 0, 1, 2, 3 and 4. A minLevel above maxLevel returns 0.
        for (int i = minLevel; i < maxLevel + 1; i++)
        {
            calculateNumber += Utility.GetAllFavorability(i, id);
        }
        return calculateNumber;
    }
    #endregion

    #region 存储系统Token
    /// <summary>
    /// 存储Token
    /// </summary>
    /// <param name="tokenStr"></param>
    public void SaveToken(string tokenStr)
    {
        // Overwrites Token.dat with the given text, creating the file if needed.
        WriteLoaclPath("Token.dat", tokenStr);
    }

    /// <summary>
    /// 读取Token
    /// </summary>
    /// <returns></returns>
    public string LoadToken()
    {
        string savePath = string.Format("{0}/{1}", PERSISTENT_PATH, "Token.dat");
        // Checked here so a missing token returns "" quietly instead of ReadLoaclPath logging an
        // error.
        if (!Inst.IsPathHas(savePath))
        {
            return "";
        }

        return ReadLoaclPath(savePath);
    }
    #endregion

    #region  数据刷新
    /// <summary>
    /// 刷新数据
    /// </summary>
    public void DayForUpdata()
    {
        // upDateTime holds the next local midnight as text, so the first launch after it resets
        // the daily counters. Saved at 15:00 on one day, it reads 00:00 that night, and a launch
        // the next morning passes the check.
        DateTime nowDateTime = System.DateTime.Now;
        // Parsed with Convert.ToDateTime, the counterpart of the DateTime.ToString used to write
        // it.
        DateTime upDateTime = Convert.ToDateTime(GameMgr.Instance.playerSaveData.upDateTime);
        if (GameMgr.Instance.OldPackage)
        {
            // Only player counters are reset in this branch, because OldPackage new players have
            // no companion or world data loaded.
            if (GameMgr.Instance.isNewPlayer)
            {
                if (nowDateTime > upDateTime)
                {
                    GameMgr.Instance.playerSaveData.upDateTalentsCount = 0;
                    GameMgr.Instance.playerSaveData.getTalentsCount = 1;
                    GameMgr.Instance.playerSaveData.resetUnmber = 1;
                    // Award counters reset only while awardSwitch is false; LoadRedEnvelopeData
                    // clears it when its file cannot be parsed.
                    if (!GameMgr.Instance.awardSwitch) {
                        GameMgr.Instance.playerSaveData.playEventNumber = 0;
                        // The integer Random.Range excludes its maximum, so this yields 20 to 29.
                        GameMgr.Instance.playerSaveData.localAwardNumber = UnityEngine.Random.Range(20, 30);
                        GameMgr.Instance.playerSaveData.awardFrequency = 0;
                    }
                    // The next reset is counted from today rather than from the stored time, so
                    // several missed days cause only one reset.
                    GameMgr.Instance.playerSaveData.upDateTime = (DateTime.Today.AddHours(24)).ToString();
                    SavePlayerData(GameMgr.Instance.playerSaveData);
                }
                
            }
            else {
                // Loading creates ChoseWorld.sav with defaults if it is absent, writing them
                // through GameMgr's existing choseWorldData.
                GameMgr.Instance.choseWorldData = LoadChoseWorldData();
                FriendsModel friendsModel = GameMgr.Instance.friendsSaveData.friendsList[0];
                FriendsModel friendsModelTwo = GameMgr.Instance.friendsSaveData.friendsList[1];
                if (nowDateTime > upDateTime)
                {
                    // Both companions return to three gifts and five ad gifts; giftNumberMax
                    // copies the first companion's freshly set 3.
                    friendsModel.giftNumber = 3;
                    friendsModel.giftNumberMax = friendsModel.giftNumber;
                    friendsModel.watchAdvGiftNumber = 5;
                    friendsModelTwo.giftNumber = 3;
                    friendsModelTwo.giftNumberMax = friendsModel.giftNumber;
                    friendsModelTwo.watchAdvGiftNumber = 5;
                    GameMgr.Instance.playerSaveData.upDateTalentsCount = 0;
                    GameMgr.Instance.playerSaveData.getTalentsCount = 1;
                    GameMgr.Instance.playerSaveData.resetUnmber = 1;
                    if (!GameMgr.Instance.awardSwitch)
                    {
                        GameMgr.Instance.playerSaveData.playEventNumber = 0;
                        GameMgr.Instance.playerSaveData.localAwardNumber = UnityEngine.Random.Range(20, 30);
                        GameMgr.Instance.playerSaveData.awardFrequency = 0;
                    }
                    // Only advGiveNum is restored; choseWorldNum and PlayingNum carry over.
                    GameMgr.Instance.choseWorldData.advGiveNum = 5;
                    // Saves run in the order world, companions, then player; upDateTime is
                    // advanced just before the player save.
                    SaveChoseWorldData(GameMgr.Instance.choseWorldData);
                    SaveFriendsData(GameMgr.Instance.friendsSaveData);
                    GameMgr.Instance.playerSaveData.upDateTime = (DateTime.Today.AddHours(24)).ToString();
                    SavePlayerData(GameMgr.Instance.playerSaveData);
                }
            }
        }
        else
        {
            // Same reset as the OldPackage returning-player branch, and likewise requires both
            // companions to be loaded.
            GameMgr.Instance.choseWorldData = LoadChoseWorldData();
            FriendsModel friendsModel = GameMgr.Instance.friendsSaveData.friendsList[0];
            FriendsModel friendsModelTwo = GameMgr.Instance.friendsSaveData.friendsList[1];
            if (nowDateTime > upDateTime)
            {
                friendsModel.giftNumber = 3;
                friendsModel.giftNumberMax = friendsModel.giftNumber;
                friendsModel.watchAdvGiftNumber = 5;
                friendsModelTwo.giftNumber = 3;
                friendsModelTwo.giftNumberMax = friendsModel.giftNumber;
                friendsModelTwo.watchAdvGiftNumber = 5;
                GameMgr.Instance.playerSaveData.upDateTalentsCount = 0;
                GameMgr.Instance.playerSaveData.getTalentsCount = 1;
                GameMgr.Instance.playerSaveData.resetUnmber = 1;
                if (!GameMgr.Instance.awardSwitch) {
                    GameMgr.Instance.playerSaveData.playEventNumber = 0;
                    GameMgr.Instance.playerSaveData.localAwardNumber = UnityEngine.Random.Range(20, 30);
                    GameMgr.Instance.playerSaveData.awardFrequency = 0;
                }
                GameMgr.Instance.choseWorldData.advGiveNum = 5;
                SaveChoseWorldData(GameMgr.Instance.choseWorldData);
                SaveFriendsData(GameMgr.Instance.friendsSaveData);
                GameMgr.Instance.playerSaveData.upDateTime = (DateTime.Today.AddHours(24)).ToString();
                SavePlayerData(GameMgr.Instance.playerSaveData);
            }
        }
    }
    #endregion
    #region 存储自定义大事件数据
    /// <summary>
    /// 存储红包数据
    /// </summary>
    /// <param name="awardData"></param>
    public void SaveRedEnvelopeData(RedEnvelopeRainSaveData awardData)
    {
        // Pretty-printed, then reloaded into GameMgr.Instance.awardData like the other saves.
        string saveData = JsonUtility.ToJson(awardData, true);
        WriteLoaclPath("RedEnvelope.sav", saveData);
        GameMgr.Instance.awardData = LoadRedEnvelopeData();
    }

    /// <summary>
    /// 读取红包数据
    /// </summary>
    /// <returns></returns>
    public RedEnvelopeRainSaveData LoadRedEnvelopeData()
    {
        string savePath = string.Format("{0}/{1}", PERSISTENT_PATH, "RedEnvelope.sav");
        RedEnvelopeRainSaveData redEnvelopeRainSaveData;
        try
        {
            // A missing file gives ReadLoaclPath's ""; any exception is logged and also turns
            // awardSwitch off, which lets DayForUpdata reset the award counters.
            redEnvelopeRainSaveData = JsonUtility.FromJson<RedEnvelopeRainSaveData>(ReadLoaclPath(savePath));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            GameMgr.Instance.awardSwitch = false;
            redEnvelopeRainSaveData = null;
        }

        return redEnvelopeRainSaveData;
    }
    #endregion
   
    #region 存储世界数据
    /// <summary>
    /// 存储世界数据
    /// </summary>
    /// <param name="choseWorldData"></param>
    public void SaveChoseWorldData(ChoseWorldSaveData choseWorldData)
    {
        string savePath = string.Format("{0}/{1}", PERSISTENT_PATH, "ChoseWorld.sav");
       
        // With no file yet, the argument is ignored: GameMgr's choseWorldData is set to 5, 0 and 5
        // and written instead.
        if (!IsPathHas(savePath))
        {
            //管理初始数值
            GameMgr.Instance.choseWorldData.choseWorldNum = 5;
            GameMgr.Instance.choseWorldData.PlayingNum = 0;
            GameMgr.Instance.choseWorldData.advGiveNum = 5;
            string saveData = JsonUtility.ToJson(GameMgr.Instance.choseWorldData, true);
            WriteLoaclPath("ChoseWorld.sav", saveData);
            GameMgr.Instance.choseWorldData = LoadChoseWorldData();
        }
        else
        {
            // Once the file exists, the given object is written as passed and then read back into
            // GameMgr.
            string saveData = JsonUtility.ToJson(choseWorldData, true);
            WriteLoaclPath("ChoseWorld.sav", saveData);
            GameMgr.Instance.choseWorldData = LoadChoseWorldData();
        }
    }

    /// <summary>
    /// 读取世界数据列表
    /// </summary>
    /// <returns></returns>
    public ChoseWorldSaveData LoadChoseWorldData()
    {
        string savePath = string.Format("{0}/{1}", PERSISTENT_PATH, "ChoseWorld.sav");
        ChoseWorldSaveData choseWorldSaveData;
        // Seeds the file from GameMgr's existing choseWorldData, which must be non-null even
        // before any file exists.
        if (!IsPathHas(savePath))
        {
            //管理初始数值
            GameMgr.Instance.choseWorldData.choseWorldNum = 5;
            GameMgr.Instance.choseWorldData.PlayingNum = 0;
            GameMgr.Instance.choseWorldData.advGiveNum= 5;
            string saveData = JsonUtility.ToJson(GameMgr.Instance.choseWorldData, true);
            WriteLoaclPath("ChoseWorld.sav", saveData);
        }
        try
        {
            choseWorldSaveData = JsonUtility.FromJson<ChoseWorldSaveData>(ReadLoaclPath(savePath));
        }
        catch (Exception e)
        {
            Debug.Log(e);
            // A malformed file is replaced by the defaults, as a missing one is.
            File.Delete(savePath);
            // The recursive call finds no file, takes the seeding branch above and parses the
            // fresh defaults.
            choseWorldSaveData = LoadChoseWorldData();
        }

        return choseWorldSaveData;
    }
    #endregion



    #region  其他数据

    public void InitJudge()
    {
        // Requires at least two companions; both are restored to full when any of the four
        // counters is below its daily value, for example watchAdvGiftNumber 4 on either one.
        FriendsModel friendsModel = GameMgr.Instance.friendsSaveData.friendsList[0];
        FriendsModel friendsModelTwo = GameMgr.Instance.friendsSaveData.friendsList[1];
        if (friendsModel.watchAdvGiftNumber < 5 || friendsModelTwo.watchAdvGiftNumber < 5 ||
           friendsModel.giftNumberMax < 3 || friendsModelTwo.giftNumberMax < 3)
        {
            friendsModel.watchAdvGiftNumber = 5;
            friendsModelTwo.watchAdvGiftNumber = 5;
            friendsModel.giftNumber = 3;
            friendsModel.giftNumberMax = 3;
            friendsModelTwo.giftNumber = 3;
            friendsModelTwo.giftNumberMax = 3;
            // One save covers both, since both models live in GameMgr's friendsSaveData.
            SaveFriendsData(GameMgr.Instance.friendsSaveData);
        }
    }
    #endregion

    #region 新存储结构
    #region 保存人生记录
    /// <summary>
    /// 保存人生记录
    /// </summary>
    /// <param name="data"></param>
    public void SavePlayingSaveData(string data) {
        // Writes the text as given, with no serialization here; "" clears the record, as
        // LoadPlayingSaveData does.
        WriteLoaclPath("PlayingSaveData.dat", data);
    }
   
    /// <summary>
    /// 读取人生记录
    /// </summary>
    /// <returns></returns>
    public PlayingData LoadPlayingSaveData()
    {
        string savePath = string.Format("{0}/{1}", PERSISTENT_PATH, "PlayingSaveData.dat");
        PlayingData playData ;
        // An empty file is created when missing so the read below does not log an error.
        if (!IsPathHas(savePath))
        {
            CreatLocalPath(savePath);
        }
        try
        {
            // Two parses: the record itself with LitJson, then its data string as its own JSON
            // object.
            playData = LitJson.JsonMapper.ToObject<PlayingData>(ReadLoaclPath(savePath));
            LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(playData.data);
            // A "type" of "1" or "2" clears the stored record and returns null, so later loads
            // also see nothing; any exception returns null through the catch.
            if (jsonData["type"].ToString().Equals("1")|| jsonData["type"].ToString().Equals("2")) {
                SavePlayingSaveData("");
                return null;
            }
            return playData;
        }
        catch(Exception)
        {
            return null;
        }
    }
    /// <summary>
    /// 读取临时数据
    /// </summary>
    /// <returns></returns>
    public List<int> LoadTempData() {
        // Reads TempData.dat as a JSON array of integers: "[3,7]" gives [3, 7]. An empty file or
        // any parse failure returns null, while "[]" returns an empty list.
        List<int> dataList = new List<int>();
        string savePath = string.Format("{0}/{1}", PERSISTENT_PATH, "TempData.dat");
        if (!IsPathHas(savePath))
        {
            CreatLocalPath(savePath);
        }
        string data = ReadLoaclPath(savePath);
        if (data != "")
        {
            try
            {
               
                for (int i = 0; i < LitJson.JsonMapper.ToObject(data).Count; i++)
                {
                    // Each element goes through ToString and int.Parse, so a single non-integer
                    // element makes the whole result null.
                    dataList.Add(int.Parse(LitJson.JsonMapper.ToObject(data)[i].ToString()));
                }
            }
            catch (System.Exception)
            {
                dataList = null;
            }
        }
        else
        {
            dataList = null;
        }

    return dataList;
    }
    #endregion


    #endregion

}
