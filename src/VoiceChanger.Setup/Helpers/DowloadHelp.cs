using System;
using System.Threading.Tasks;
using VoiceChanger.Setup.Models;

namespace VoiceChanger.Setup.Help
{
    public class DowloadHelp
    {
        public static string BaseUrl = "https://sem.example/";

        static async Task<String> GetDowloadJson(String exeName)
        {
            string baseUrl = BaseUrl;
            string endpoint = "pull/record/getDownloadUrl";
            var parameters = new { name = exeName};

            var apiHelper = new ApiHelper(baseUrl);
            return await apiHelper.GetApiResponseAsync(endpoint, parameters);

        }

        public static DownloaDataModel GetDowloadData(String packageName)
        {
            var task = Task.Run(async () =>
            {
                String json = await GetDowloadJson(packageName);
                var jsonSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                return jsonSerializer.Deserialize<DownloaDataModel>(json);
            });
            return task.Result;
        }
    }
}
