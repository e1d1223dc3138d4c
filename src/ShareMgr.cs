/*
 * Opens another installed Android app by package name through the Android PackageManager, using a
 * singleton set in Awake. OpenPackage uses the given activity, or the current Unity activity when
 * none is passed, asks for the package's launch intent, and starts it; a package with no launch
 * intent is only logged.
 */
using UnityEngine;

public class ShareMgr : MonoBehaviour
{
    private static ShareMgr Inst;

    public static ShareMgr Instance
    {
        get
        {
            return Inst;
        }
    }

    #region 其他应用具体实现
    /// <summary>
    /// 打开其他应用
    /// </summary>
    /// <param name="pkgName"></param>
    /// <param name="activity"></param>
    public void OpenPackage(string pkgName , AndroidJavaObject activity = null)
    {
        if (activity == null)
        {
            var UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
        // The using blocks release the Java object references once the calls finish.
        using (AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager"))
        {
            using (AndroidJavaObject launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", pkgName))
            {
                if (launchIntent != null)
                {
                    activity.Call("startActivity", launchIntent);
                }
                else
                {
                    Debug.Log("未安装此软件：" + pkgName);
                }
            }
        }
    }
    #endregion

    void Awake()
    {
        Inst = this;
    }
}
