using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using VoiceChanger.Setup.Common;
using VoiceChanger.Setup.Help;
using Xunit;

namespace VoiceChanger.Setup.Tests
{
    public class AnalyticsTests
    {
        [Fact]
        public void TrackInstallerDownloadFailed_PostsOneInstallProgressEvent()
        {
            using (var server = StandInFolder.Serve(new Dictionary<string, string>()))
            {
                SetupInfo.Current.config_domain = server.BaseAddress + "collect";
                SetupInfo.Current.config_token = "t-1";
                SendNetPowerTools.SemDic["groupid"] = "g-7";
                string reason = new string('r', 600);

                SendNetPowerTools.TrackInstallerDownloadFailed(reason);

                var post = Assert.Single(server.Posts);
                Assert.Equal("t-1", post.Headers["token"]);
                var analysisData = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(post.Body);
                Assert.Equal("install_progress", analysisData["en"]);
                Assert.Equal("Official", analysisData["c"]);
                var eventParams = (Dictionary<string, object>)analysisData["ep"];
                Assert.Equal("下载失败", eventParams["state"]);
                Assert.Equal(reason.Substring(0, 499), eventParams["failReason"]);
                Assert.Equal("g-7", ((Dictionary<string, object>)analysisData["u"])["groupid"]);
            }
        }
    }
}
