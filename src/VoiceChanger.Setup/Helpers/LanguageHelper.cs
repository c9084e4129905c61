/*
 * Maps the setup's language code and culture name to one of the bundled XAML language dictionaries
 * and looks up localized strings in it. GetValue asks LangRdTrans for a dictionary name, loads
 * that resource from the assembly, and falls back to en-US when building or loading the name
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using VoiceChanger.Setup.Common;

namespace VoiceChanger.Setup.Help
{
    public class LanguageHelper
    {
        /// <summary>
        /// Bundled cultures, matched by their language part when LangRdTrans has no special rule
        /// for a code; a code with no match gives en-US.
        /// </summary>
        public static List<string> InnerLanguagesList = new List<string>()
        {
           "vi-VN","tr-TR","th-TH", "ru-RU","pt-PT","ko-KR","ja-JP","it-IT","id-ID","hi-IN","fr-FR","es-ES","en-US","de-DE","bn-BD","ar-SA"
        };

        public static string GetValue(string key)
        {
            ResourceDictionary resource = new ResourceDictionary();
            try
            {
                string uiLang = SetupInfo.Current.LangCode;
                string uiName = SetupInfo.Current.UICulture_Name;

                string targetLang = LangRdTrans(uiLang, uiName);
                resource.Source = new Uri("pack://application:,,,/VoiceChanger.Setup;component/Lang/" + targetLang + ".xaml", UriKind.RelativeOrAbsolute);
            }catch
            {
                resource.Source = new Uri("pack://application:,,,/VoiceChanger.Setup;component/Lang/en-US.xaml", UriKind.RelativeOrAbsolute);
            }

            // Keys are compared by their string form, so a key that is missing gives an empty
            // string rather than an exception.
            foreach (object  dicKey in resource.Keys)
            {
                if (dicKey.ToString() == key)
                {
                    return resource[key].ToString();
                }
            }
            return "";
        }

        public static string LangRdTrans(String langCode, String langName)
        {
            try
            {
                string targetLang;

                // An empty code returns langName unchanged. For zh, the names zh-TW, zh-HK and
                // zh-MO give zh-Hant, and any other name, such as zh-CN, is used as it stands.
                if (!String.IsNullOrEmpty(langCode))
                {
                    if (langCode == "zh")
                    {
                        if (langName == "zh-HK" || langName == "zh-MO" || langName == "zh-TW")
                            targetLang = "zh-Hant";
                        else targetLang = langName;
                    }
                    else if (langCode.Contains("en"))
                    {
                        targetLang = "en-US";
                    }
                    else if (langCode.Contains("pt"))
                    {
                        targetLang = "pt-PT";
                    }
                    else targetLang = InnerLanguagesList.FirstOrDefault(code => code.Split('-')[0] == langCode) ?? "en-US";
                }
                else targetLang = langName;
                return targetLang;
            }
            catch (Exception)
            {
                return "en-US";
            }
        }
    }
}
