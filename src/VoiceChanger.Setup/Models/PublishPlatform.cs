namespace VoiceChanger.Setup.Models
{
    /// <summary>
    /// 打包标志
    /// </summary>
    public enum PublishPlatform
    {
        Official
    }
}
