/*
 * Singleton set in Awake that forwards analytics to the Umeng SDK. Init starts it with the stored
 * app key and channel and turns SDK logging off. The sign-in methods tie the profile to this
 * device's unique identifier, and the event methods send the caller's key-value pairs under fixed
 * event IDs.
 */
using System.Collections.Generic;
using UnityEngine;
using Umeng;
using UnityEngine.UI;

public class UmengMgr : MonoBehaviour
{
    private static UmengMgr Inst;
    public static UmengMgr Instance
    {
        get
        {
            return Inst;
        }
    }

    private string appKey = "YOUR_UMENG_APP_KEY";
    private string chammelId = "xiaomi";
    AndroidJavaClass jc;
    AndroidJavaObject jo;

    private void Awake()
    {
        Inst = this;
    }

    /// <summary>
    /// 友盟分析初始化
    /// </summary>
    public void Init()
    {
        Debug.Log("chammelId: " + chammelId);
        Analytics.StartWithAppKeyAndChannelId(appKey, chammelId);
        Analytics.SetLogEnabled(false);
    }

    public void ProfileSignIn()
    {
        // SystemInfo.deviceUniqueIdentifier makes the profile ID per device, not per account.
        GA.ProfileSignIn(SystemInfo.deviceUniqueIdentifier);
    }

    public void ProfileSignOff()
    {
        GA.ProfileSignOff();
    }

    /**
	 * 自定义事件：
	 * 
	 * eventID:自定义事件对应event ID
	 * params：自定义key-value
	 * 
	 */
    public void RewardAD(Dictionary<string, string> dict)
    {
        //激励广告
        Analytics.Event("ysj_advertise", dict);
    }

    public void Register()
    {

    }

    public void Login()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                break;
            case RuntimePlatform.Android:
                break;
            default:
                break;
        }
    }

    public void submit_payment(string Item)
    {
    }  

    //角色死亡统计
    public void PlayerDeadType(Dictionary<string, string> dict)
    {
        // Sends the given dictionary unchanged under the stage event ID.
        Analytics.Event("ysj_stage",dict);
    }
    public void StartGame(Dictionary<string, string> dict)
    {
        Analytics.Event("ysj_start", dict);
    }
}
