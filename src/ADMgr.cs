/*
 * Connects the game to an Android ad and login SDK through Java objects created in Awake and
 * reached through the static Instance. Start registers the rewarded-ad callbacks, and the login
 * method registers login callbacks on each call. In both cases a nested AndroidJavaProxy receives
 * the calls from Java and passes each one to Dispatcher.Run before the C# action runs. A reward
 * sets isOk and passes true to EventSystems.StimulateCallback, while an ad error passes false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ADMgr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so if more than one ADMgr wakes, Instance returns the last one.
    /// </summary>
    static ADMgr Inst;

    public static ADMgr Instance
    {
        get { return Inst; }
    }

    /// <summary>
    /// Starts false in Awake and is set true by the reward callback or by LoadRewardVideoAd;
    /// nothing in this class sets it back to false.
    /// </summary>
    [HideInInspector]
    public bool isOk;

    private bool IsNextBannerID;


    AndroidJavaObject XiaoMiCtrl;
    AndroidJavaObject XiaoMi;

    private void Awake()
    {
        Inst = this;
        isOk = false;

        // getInstance supplies the object that every later call goes through, so any method here
        // that runs before Awake would find it null.
        XiaoMiCtrl = new AndroidJavaObject("com.ad.xiaomi.Control");
        XiaoMi = XiaoMiCtrl.CallStatic<AndroidJavaObject>("getInstance");
    }

    private void Start()
    {
        // Unity runs Awake before Start, so the Java instance exists by the time this registers.
        // The four lambdas are, in order, load success, reward, close and error.
        SetRewardListener(() =>
        {
            Debug.Log("大量扣税的就爱上了");
        }, () =>
        {
            Debug.Log("奖励");
            EventSystems.StimulateCallback(true);
            isOk = true;
        }, () =>
        {
            Debug.Log("关闭");
          
            EventMessage.RewardVideoFunc(false);
        }, (int errorCode, string erroMsg) =>
        {
            Debug.Log(errorCode);
            Debug.Log(erroMsg);
            EventSystems.StimulateCallback(false);
        });


    }

    public void LoginXiaoMi(Action<string> onSuccess, Action onFail, Action onLoginCancel)
    {
        XiaoMi.Call("onUserAgreed");

        // A new proxy is made for each call, so each login attempt reports to the actions passed
        // with it.
        XiaoMi.Call("gameLogin", new GameLintener(onSuccess, onFail, onLoginCancel));
    }

    /// <summary>
    /// Does not call the Java side; it has the same two effects as the reward callback registered
    /// in Start.
    /// </summary>
    public void LoadRewardVideoAd(string id)
    {
        EventSystems.StimulateCallback(true);
        isOk = true;
    }

    /** 加载火柴盒插屏广告
* @param id 代码位ID
* @param size 按照实际宽高比设置广告缩放比例，范围0.5~2.0F eg.1.12F
* @return
*/
    public void LoadInterImage(string id, float sieze)
    {
    }

    /** 加载插屏视频广告
* @param id 代码位ID
* @return
*/
    public void LoadInterVideo(string id)
    {
    }

    /** 加载开屏广告
* @param id 代码位ID
* @return
*/
    public void LoadFirst(string id)
    {
        // Passes the id to the Java method startReward; the results come back through the listener
        // registered in Start.
        XiaoMi.Call("startReward", id);
    }

    /** 设置激励回调
* @param onAdSuccess 加载成功回调
*@param onReward 奖励回调
*@param onAdClose 关闭回调
*@param onAdError 错误回调
* @return
*/
    public void SetRewardListener(Action onAdSuccess, Action onReward, Action onAdClose, Action<int, string> onAdError)
    {
        // Each call gives the Java side a new proxy that wraps these four actions.
        XiaoMi.Call("setRewardListener", new RewardLintener(onAdSuccess, onReward, onAdClose, onAdError));
    }

    /** 加载banner
 * @param id banner1 bannberid
 * @param isTop 是否置顶
 * @return
 */
    public void LoadBanner(string id, bool isTop)
    {
    }

    /** 关闭信息流
* @param
* @return
*/
    public void HibeNativeBanner()
    {
        XiaoMi.Call("destroyFeed");
    }


    public void ExitGame()
    {
        XiaoMi.Call("gameExit");
    }

    /// <summary>
    /// 登录监听
    /// </summary>
    private class GameLintener : AndroidJavaProxy
    {
        private Action<string> onSuccessAction;
        private Action onFailAction;
        private Action onLoginCancelAction;

        /// <summary>
        /// The base string must name the Java listener interface. AndroidJavaProxy routes Java
        /// calls to the private methods below by name, so those names must match the interface's
        /// methods.
        /// </summary>
        public GameLintener(Action<string> onSuccess, Action onFail, Action onLoginCancel) : base("com.ad.xiaomi.listener.GameLoginStateListener")
        {
            onSuccessAction = onSuccess;
            onFailAction = onFail;
            onLoginCancelAction = onLoginCancel;
        }

        /// <summary>
        /// The login actions are invoked without null checks, so each action passed to the login
        /// method must be non-null, or the dispatched call throws.
        /// </summary>
        private void loginSuccess(string sessionId)
        {
            Dispatcher.Run(() =>
            {
                onSuccessAction.Invoke(sessionId);
            });
        }

        private void loginFail()
        {
            Dispatcher.Run(() =>
            {
                onFailAction.Invoke();
            });
        }

        private void loginCancel()
        {
            Debug.Log("loginCancel");
            Dispatcher.Run(() =>
            {
                onLoginCancelAction.Invoke();
            });
        }

        private void loginExecuted()
        {
            Debug.Log("loginExecuted");
        }

        private void other()
        {
            Debug.Log("other");
        }




    }


    /// <summary>
    /// 广告监听
    /// </summary>
    private class RewardLintener : AndroidJavaProxy
    {

        private Action onAdSuccessAction;
        private Action onRewardAction;
        private Action onAdCloseAction;
        private Action<int, string> onAdErrorAction;


        public RewardLintener(Action onAdSuccess, Action onReward, Action onAdClose, Action<int, string> onAdError) : base("com.ad.xiaomi.listener.MyRewardListener")
        {
            onAdSuccessAction = onAdSuccess;
            onRewardAction = onReward;
            onAdCloseAction = onAdClose;
            onAdErrorAction = onAdError;
        }

        /// <summary>
        /// Each callback in this class checks its action for null inside the dispatched lambda, so
        /// a null action is skipped instead of throwing.
        /// </summary>
        private void onAdError(int errCode, string errMsg)
        {
            Dispatcher.Run(() =>
            {
                if (onAdErrorAction != null)
                {
                    onAdErrorAction.Invoke(errCode,errMsg);
                }
            });
        }

        private void onAdVideoComplete()
        {
            Debug.Log("正常完成");
        }

        private void onAdClosed()
        {
            Debug.Log("关闭");
            Dispatcher.Run(() =>
            {
                if (onAdCloseAction != null)
                {
                    onAdCloseAction.Invoke();

                }
            });
        }
        private void onAdReward()
        {
            Debug.Log("奖励");
            Dispatcher.Run(() =>
            {
                if (onRewardAction != null)
                {
                    onRewardAction.Invoke();
                }
            });
        }
        private void onAdVideoSkipped()
        {
        }
    }

}
