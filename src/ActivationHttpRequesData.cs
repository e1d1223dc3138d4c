/// <summary>
/// Plain holder of four public string fields: sign, time, device ID and activation, with no
/// behavior.
/// </summary>
public class ActivationHttpRequesData
{
    public string sign;//签名，服务器通过移动端透传的事件和签名进行签名认证（检验签名是否有效）
    public string time;//当前时间，客户端本机时间戳
    public string deviceId;//设备ID（Android4.x、5.x获取）
    public string activation;//激活（0正常，1变异）
}
