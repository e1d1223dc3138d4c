using UnityEngine;

/// <summary>
/// Device report body; time is an int timestamp, osType is 1 for Android and 2 for iOS.
/// </summary>
public class SystemInfoData
{
    public string sign;//签名，服务器通过移动端透传的事件和签名进行签名认证（检验签名是否有效）

    public int time;//时间，客户端本机时间戳

    public string deviceId;//设备ID（SDK获取，Android4.x、5.x获取）

    public string imei;//IMEI（移动设备国际识别码1/2）

    public int osType;//移动端操作系统类型（Android： 1，IOS：2）

    public string osVersion;//移动端操作系统版本（SDK获取）

    public string language;//系统语言

    public string androidId;//安卓idAndroid专用字段）

    public int screenWidth;//屏幕宽度

    public int screenHeight;//屏幕高度

    public string deviceModel;//设备型号

    public string deviceBrand;//设备厂商

    public string ip;//IP（SDK获取）

    public int connectionType;//网络类型（0: 未知, 1:2G, 2:3G, 3: 4G, 4:WIFI）

    public int operatorType;//运营商类型（中国移动：1，中国联通：2，中国电信：3，其他：0）

    public string mac; //Mac（IOS专用字段）

}
