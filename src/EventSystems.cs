using System;
using LitJson;

/// <summary>
/// Game-wide events: ad results, reward errors and background music.
/// </summary>
public static class EventSystems
{
    public static event Action<bool> Stimulate;

    public static event Action<string, bool> RewardError;

    public static event Action<bool> IsPlayBgm;

    public static void StimulateCallback(bool isOk)
    {
        Stimulate?.Invoke(isOk);
    }
}

/// <summary>
/// Revival choices and rewarded video results.
/// </summary>
public static class EventMessage
{
    public static event Action<JsonData, int[], int> IsRevival;

    public static event Action<bool> RewardVideo;

    public static void IsRevivalFunc(JsonData data, int[] states, int clickType)
    {
        IsRevival?.Invoke(data, states, clickType);
    }

    public static void RewardVideoFunc(bool isOk)
    {
        RewardVideo?.Invoke(isOk);
    }
}

public enum AdType
{
    None,
    AdGameRevival
}

/// <summary>
/// Kept for GameMgr's field; nothing else uses it.
/// </summary>
public class UmengUpdata
{
}
