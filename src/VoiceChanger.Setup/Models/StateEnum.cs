namespace VoiceChanger.Setup.Models
{
    /// <summary>
    /// 主窗口状态
    /// </summary>
    public enum StateEnum
    {
        Ready,
        Downloading
    }
}
