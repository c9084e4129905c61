using System.Collections.Generic;
using VoiceChanger.Setup.Accounts;
using VoiceChanger.Setup.Common;
using Xunit;

namespace VoiceChanger.Setup.Tests
{
    public class AccountConfigTests
    {
        [Fact]
        public void DownLoadAccountConfig_ReadsTokenTxtAndCallsTheDelegateOnce()
        {
            const string tokenTxt = @"{""token"":""t-1"",""sign"":""s-1"",""secret"":""x-1"",""domain"":""http://127.0.0.1:9/collect""}";
            using (var server = StandInFolder.Serve(new Dictionary<string, string> { ["token.txt"] = tokenTxt }))
            {
                SetupInfo.Current.url = server.BaseAddress + "token.txt";
                int calls = 0;

                new AccountConfig { SureDelegate = () => calls++ }.DownLoadAccountConfig();

                Assert.Equal(1, calls);
                Assert.Equal("t-1", SetupInfo.Current.config_dic["token"]);
                Assert.Equal("t-1", SetupInfo.Current.config_token);
                Assert.Equal("s-1", SetupInfo.Current.config_sign);
                Assert.Equal("http://127.0.0.1:9/collect", SetupInfo.Current.config_domain);
            }
        }

        [Fact]
        public void CompleteDownConfigFile_IsFalseWhenTokenTxtIsMissing()
        {
            using (var server = StandInFolder.Serve(new Dictionary<string, string>()))
            {
                SetupInfo.Current.url = server.BaseAddress + "token.txt";

                Assert.False(AccountConfig.CompleteDownConfigFile());
            }
        }
    }
}
