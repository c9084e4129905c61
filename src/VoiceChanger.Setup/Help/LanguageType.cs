/*
 * Lists the languages the installer offers. Each entry carries a Language attribute whose first
 * string is the language's name in its own script and whose second is a culture tag.
 */
namespace VoiceChanger.Setup.Help
{
    /// <summary>
    /// 安装程序支持的语言
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// Most tags pair a language with a region, such as ar-SA for Arabic in Saudi Arabia.
        /// </summary>
        [Language("العربية", "ar-SA")]
        Arabic,
        [Language("বাংলা", "bn-BD")]
        Bengali,
        [Language("Deutsch", "de-DE")]
        German,
        [Language("English", "en-US")]
        English,
        [Language("Español", "es-ES")]
        Spanish,
        [Language("Français", "fr-FR")]
        French,
        [Language("हिन्दी", "hi-IN")]
        Hindi,
        [Language("Bahasa Indonesia", "id-ID")]
        Indonesian,
        [Language("Italiano", "it-IT")]
        Italian,
        [Language("日本語", "ja-JP")]
        Japanese,
        [Language("한국어", "ko-KR")]
        Korean,
        [Language("Português", "pt-PT")]
        Portuguese,
        [Language("Русский", "ru-RU")]
        Russian,
        [Language("ไทย", "th-TH")]
        Thai,
        [Language("Türkçe", "tr-TR")]
        Turkish,
        [Language("Tiếng Việt", "vi-VN")]
        Vietnamese,
        [Language("简体中文", "zh-CN")]
        SimplifiedChinese,
        /// <summary>
        /// This tag names a script (Traditional Han) rather than a region, unlike every other
        /// entry.
        /// </summary>
        [Language("繁體中文", "zh-Hant")]
        TraditionalChinese
    }
}
