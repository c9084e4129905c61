using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VoiceChanger.Setup.Common;
using VoiceChanger.Setup.Help;
using Xunit;

namespace VoiceChanger.Setup.Tests
{
    public class LanguageTests
    {
        [Theory]
        [InlineData("zh", "zh-TW", "zh-Hant")]
        [InlineData("zh", "zh-CN", "zh-CN")]
        [InlineData("en", "en-GB", "en-US")]
        [InlineData("pt", "pt-BR", "pt-PT")]
        [InlineData("de", "de-AT", "de-DE")]
        [InlineData("nl", "nl-NL", "en-US")]
        [InlineData(null, "zh-Hant", "zh-Hant")]
        public void LangRdTrans_MapsToAnInstallerLanguage(string langCode, string langName, string expected)
        {
            Assert.Equal(expected, LanguageHelper.LangRdTrans(langCode, langName));
        }

        [Fact]
        public void EveryListedLanguageHasItsDictionaryMergedInApp()
        {
            string project = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src/VoiceChanger.Setup"));
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var regions = SettingService.Instance.LanguageList.Select(item => item.RegionCode).OrderBy(code => code).ToList();
            var expectedRegions = SetupInfo.Current.GetLanguageChangeLocationData().Select(item => item.Language).OrderBy(code => code).ToList();
            var sources = XDocument.Load(Path.Combine(project, "App.xaml")).Descendants()
                .Select(element => (string)element.Attribute("Source")).Where(source => source != null).ToList();
            var englishKeys = XDocument.Load(Path.Combine(project, "Lang/en-US.xaml")).Root.Elements()
                .Select(element => (string)element.Attribute(x + "Key")).ToList();

            Assert.Equal(expectedRegions, regions);
            Assert.Contains("Title_trip10", englishKeys);
            foreach (string region in regions)
            {
                var keys = XDocument.Load(Path.Combine(project, "Lang", region + ".xaml")).Root.Elements()
                    .Select(element => (string)element.Attribute(x + "Key"));
                Assert.Empty(englishKeys.Except(keys));
                Assert.Contains($"pack://application:,,,/VoiceChanger.Setup;component/Lang/{region}.xaml", sources);
            }
        }
    }
}
