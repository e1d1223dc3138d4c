// Stand-in for the phone's Java side reached through AndroidJavaObject, AndroidJavaClass and
// AndroidJavaProxy: the XiaoMi ad and login SDK ("com.ad.xiaomi.Control") and UnityPlayer's
// activity and package manager. Any other class or method is printed and gives the default.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal object value;

        /// <summary>
        /// The arguments are ignored and no Java object is created, unlike Unity, which passes them
        /// to the Java class's constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) => JavaSide.Call(this, methodName, args);
        public T Call<T>(string methodName, params object[] args) => JavaSide.Cast<T>(JavaSide.Call(this, methodName, args));
        public T CallStatic<T>(string methodName, params object[] args) => JavaSide.Cast<T>(JavaSide.Call(this, methodName, args));
        /// <summary>
        /// No field is read: the name is routed like a method call with no arguments, while Unity
        /// reads the Java static field of that name.
        /// </summary>
        public T GetStatic<T>(string fieldName) => JavaSide.Cast<T>(JavaSide.Call(this, fieldName, Array.Empty<object>()));
        /// <summary>
        /// Does nothing, unlike Unity, where Dispose releases the Java reference the object holds.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>The Java side calls the proxy's C# methods by name with the arguments.</summary>
    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }

        public virtual object Invoke(string methodName, object[] args)
        {
            var m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null)
            {
                Console.WriteLine("Java proxy " + javaInterface.className + ": no method " + methodName);
                return null;
            }
            try { return m.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }
    }

    /// <summary>What the ad SDK does on its own: the console's `ad error` has it report a failed ad.</summary>
    public static class XiaoMiSdk
    {
        public static void AdError(int code, string message) => JavaSide.AdError(code, message);
    }

    internal static class JavaSide
    {
        private const string Control = "com.ad.xiaomi.Control.";
        private static AndroidJavaProxy rewardListener;
        private static string lastCall;

        internal static void AdError(int code, string message)
        {
            Console.WriteLine("XiaoMi onAdError(" + code + ", " + message + ")");
            rewardListener?.Invoke("onAdError", new object[] { code, message });
        }

        internal static T Cast<T>(object v) => v == null ? default : v is T t ? t : (T)Convert.ChangeType(v, typeof(T));

        internal static object Call(AndroidJavaObject self, string method, object[] args)
        {
            string call = self.className + "." + method;
            bool repeated = call == lastCall;
            lastCall = call;
            var proxy = args.OfType<AndroidJavaProxy>().FirstOrDefault();
            switch (call)
            {
                case Control + "getInstance":
                    return new AndroidJavaObject("com.ad.xiaomi.Control");
                case Control + "onUserAgreed":
                    return null;
                case Control + "gameLogin":
                    // The SDK answers the login listener with a session id.
                    proxy?.Invoke("loginSuccess", new object[] { "session_" + SystemInfo.deviceUniqueIdentifier });
                    return null;
                case Control + "setRewardListener":
                    rewardListener = proxy;
                    return null;
                case Control + "destroyFeed":
                    // Printed once for a run of calls (the game hides the feed every frame).
                    if (!repeated) Console.WriteLine("XiaoMi destroyFeed");
                    return null;
                case Control + "gameExit":
                    Application.Quit();
                    return null;
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return new AndroidJavaObject("android.app.Activity");
                case "android.app.Activity.getPackageManager":
                    return new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.content.pm.PackageManager.getLaunchIntentForPackage":
                    string pkg = args.Length > 0 ? args[0] as string : null;
                    bool installed = (Environment.GetEnvironmentVariable("GAME_INSTALLED_PACKAGES") ?? "")
                        .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Contains(pkg);
                    return installed ? new AndroidJavaObject("android.content.Intent") { value = pkg } : null;
                case "android.app.Activity.startActivity":
                    Console.WriteLine("startActivity: " + (args.Length > 0 ? (args[0] as AndroidJavaObject)?.value : null));
                    return null;
                default:
                    Console.WriteLine("Java call: " + call + "(" + string.Join(", ", args) + ")");
                    return null;
            }
        }
    }
}
