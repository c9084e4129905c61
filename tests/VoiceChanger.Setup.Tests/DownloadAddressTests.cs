using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using VoiceChanger.Setup.Help;
using Xunit;

namespace VoiceChanger.Setup.Tests
{
    public class DownloadAddressTests
    {
        [Fact]
        public void GetDownloadData_AnswersTheAddressOfAKnownName()
        {
            var downloadUrls = new Dictionary<string, string> { ["VoxMagic-Official"] = "https://package.example/VoxMagic-b.exe" };
            using (var server = StandInFolder.Serve(new Dictionary<string, string>(), downloadUrls))
            {
                DownloadHelp.BaseUrl = server.BaseAddress;

                DownloadDataModel known = DownloadHelp.GetDownloadData("VoxMagic-Official");
                DownloadDataModel unknown = DownloadHelp.GetDownloadData("Other");

                Assert.True(known.Succ);
                Assert.Equal(200, known.StatusCode);
                Assert.Equal("https://package.example/VoxMagic-b.exe", known.Data);
                Assert.False(unknown.Succ);
            }
        }

        [Fact]
        public async Task RetryHttpGetAsync_ThrowsOnceItsRetriesFail()
        {
            using (var server = StandInFolder.Serve(new Dictionary<string, string>()))
            {
                var apiHelper = new ApiHelper(server.BaseAddress);

                await Assert.ThrowsAsync<HttpRequestException>(() => apiHelper.RetryHttpGetAsync("missing", new { name = "x" }, 1));
            }
        }
    }
}
