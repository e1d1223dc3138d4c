/*
 * Init fills the shared infoData with a signed timestamp and the device's identity, system, screen
 * and network state; until Init runs, its fields keep their defaults.
 */
using UnityEngine;

namespace Common
{
    /// <summary>
    /// The device report that the test package posts to Uservisitors.
    /// </summary>
    public static class GetSystemInfoData
    {
        public static SystemInfoData infoData = new SystemInfoData();

        public static void Init()
        {
            string time = Utility.GetTimeStamps();
            infoData.time = int.Parse(time);
            // The sign hashes the same time text that is stored in time, using the key for the
            // world that is not new.
            infoData.sign = Utility.UserMd5Post(time, false);
            infoData.deviceId = SystemInfo.deviceUniqueIdentifier;
            infoData.osType = 1;
            infoData.osVersion = SystemInfo.operatingSystem;
            infoData.language = Application.systemLanguage.ToString();
            infoData.screenWidth = Screen.width;
            infoData.screenHeight = Screen.height;
            infoData.deviceModel = SystemInfo.deviceModel;
            infoData.deviceBrand = SystemInfo.deviceName;
            // Reachability over a local-area network gives 4; carrier data or no connection gives
            // 0.
            infoData.connectionType = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ? 4 : 0;
        }
    }
}
