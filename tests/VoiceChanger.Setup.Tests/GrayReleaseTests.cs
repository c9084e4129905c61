using System.Collections.Generic;
using System.IO;
using VoiceChanger.Setup.Accounts;
using VoiceChanger.Setup.Common;
using Xunit;

namespace VoiceChanger.Setup.Tests
{
    public class GrayReleaseTests
    {
        private const string RuleFile = @"{""config"":{""isOpen"":true,
            ""ab_config"":[{""a"":""0""},{""b"":""1""}],
            ""version"":{""a"":""1.0.0"",""a-name"":""VoxMagic-a.exe"",""b"":""2.0.0"",""b-name"":""VoxMagic-b.exe""}}}";

        [Fact]
        public void DownLoadAppConfig_ChoosesWeightedRoleThenKeepsTheSavedOne()
        {
            File.Delete(SetupInfo.Current.GrayRoleLocationPath);
            File.Delete(AccountConfig.locationRolePath);
            using (var server = StandInFolder.Serve(new Dictionary<string, string> { ["VoxMagic-Official.json"] = RuleFile }))
            {
                SetupInfo.Current.GrayUrl = server.BaseAddress + "VoxMagic-Official.json";

                AccountConfig.DownLoadAppConfig();

                Assert.Equal(SetupInfo.Current.Package_Start_Link + "VoxMagic-b.exe", SetupInfo.Current.DownLoadURL);
                Assert.Equal("2.0.0", SetupInfo.Current.ConfigCurrentVersion);
                Assert.Equal("b", SetupInfo.Current.ConfigRole);
                Assert.Equal("b", File.ReadAllText(AccountConfig.locationRolePath));

                File.WriteAllText(AccountConfig.locationRolePath, "a");
                AccountConfig.DownLoadAppConfig();

                Assert.Equal(SetupInfo.Current.Package_Start_Link + "VoxMagic-a.exe", SetupInfo.Current.DownLoadURL);
                Assert.Equal("1.0.0", SetupInfo.Current.ConfigCurrentVersion);
                Assert.Equal("a", SetupInfo.Current.ConfigRole);
            }
        }

        [Fact]
        public void ConfigRoleTraffic_NeverChoosesZeroWeightAndDefaultsToA()
        {
            var roles = new List<Dictionary<string, string>>
            {
                new Dictionary<string, string> { ["a"] = "0" },
                new Dictionary<string, string> { ["b"] = "0.5" },
                new Dictionary<string, string> { ["c"] = "0.5" },
            };
            var chosen = new HashSet<string>();
            for (int i = 0; i < 200; i++)
            {
                chosen.Add(InstallVersion.configRoleTraffic(roles, true));
            }

            Assert.Equal(new HashSet<string> { "b", "c" }, chosen);
            Assert.Equal("a", InstallVersion.configRoleTraffic(new List<Dictionary<string, string>>(), true));
        }
    }
}
