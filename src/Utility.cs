using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Game states, world constants, server addresses and the signing and growth formulas shared by
/// the scripts.
/// </summary>
public static class Utility
{
    public enum GameStates
    {
        Advice,
        Loading,
        Start,
        Talent,
        Property,
        Playing
    }

    /// <summary>
    /// Values of GameMgr.WHICHWORLD, which is an int.
    /// </summary>
    public static class WorldType
    {
        public const int FantasyWorld = 0;
        public const int CultivationWorld = 1;
    }

    public const int XIUXIANWORLD = 2000001;
    public const int MAGICWORLD = 1000001;

    private const string SERVER = "https://game.example/app/";
    public const string XIUXIANEVENTSVERSION = SERVER + "version/";
    public const string XIUXIANTURL = SERVER + "xiuxian/";
    public const string MOFAEVENTSVERSION = SERVER + "mofa/";
    public const string UCOMMIT = SERVER + "ucommit/";
    public const string XIUXIANTALENTS = SERVER + "xiuxiantalents/";
    public const string MOHUANTURL = SERVER + "mohuantalents/";
    public const string GIFTURL = SERVER + "gift/";
    public const string ACTIVATURL = SERVER + "activation/";
    public const string QQURL = SERVER + "qqgroup/";
    public const string Uservisitors = SERVER + "uservisitors/";

    //签名密钥
    private const string SIGNKEY = "YOUR_SIGN_KEY";
    private const string NEWWORLDSIGNKEY = "YOUR_NEW_WORLD_SIGN_KEY";

    /// <summary>
    /// Unix time in seconds, as text.
    /// </summary>
    public static string GetTimeStamps()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
    }

    /// <summary>
    /// Lower-case MD5 hex of the time followed by the build's key.
    /// </summary>
    public static string UserMd5Post(string time, bool isNewWorld)
    {
        string key = isNewWorld ? NEWWORLDSIGNKEY : SIGNKEY;
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(time + key));
        return Convert.ToHexString(hash).ToLower();
    }

    /// <summary>
    /// Energy a realm level needs to reach the next one.
    /// </summary>
    public static int GetAllExperience(int level)
    {
        return 100 + level * 50;
    }

    /// <summary>
    /// Favour a companion needs at this level to reach the next one.
    /// </summary>
    public static int GetAllFavorability(int level, int id)
    {
        return 10 + level * 5;
    }
}
