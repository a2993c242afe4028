namespace CaldeLix.utils
{
    /// <summary>
    /// 电子秤的 Socket 连接管理。PluUploadWindow 只声明了这个字段，
    /// 实际的连接在 DaHuaPluUploadHelper 里直接用 Socket 完成。
    /// </summary>
    public class SocketClientManager
    {
    }
}
