/// <summary>
/// Data holder of six auto-properties: target id, its type, device ID, like or unlike flag,
/// signature and time. It has no logic of its own.
/// </summary>
public class HttpDataLike
{
    /// 天赋或词缀ID
    public int id { get; set; }
    /// 类型，1：天赋，2：词缀
    public int wordtype { get; set; }
    /// 设备ID
    public string deviceId { get; set; }
    /// 点赞类型，1：点赞，2：取消点赞
    public int liketype { get; set; }
    /// 消息体签名，SDK客户端通过移动端透传的事件和签名进行签名认证（检验签名是否有效）
    public string sign { get; set; }
    /// 当前时间，客户端本机时间戳
    public string time { get; set; }
}
