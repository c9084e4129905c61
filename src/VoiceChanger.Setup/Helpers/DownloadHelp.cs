/*
 * Asks the remote service for download information about a package name and returns the JSON reply
 * deserialized into a DownloadDataModel.
 */
using System;
using System.Threading.Tasks;
using VoiceChanger.Setup.Models;

namespace VoiceChanger.Setup.Help
{
    public class DownloadHelp
    {
        public static string BaseUrl = "https://sem.example/";

        static async Task<String> GetDownloadJson(String exeName)
        {
            string baseUrl = BaseUrl;
            string endpoint = "pull/record/getDownloadUrl";
            var parameters = new { name = exeName};

            var apiHelper = new ApiHelper(baseUrl);
            return await apiHelper.GetApiResponseAsync(endpoint, parameters);

        }

        public static DownloadDataModel GetDownloadData(String packageName)
        {
            var task = Task.Run(async () =>
            {
                String json = await GetDownloadJson(packageName);
                var jsonSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                return jsonSerializer.Deserialize<DownloadDataModel>(json);
            });
            // Blocks the caller until the request finishes. Task.Run keeps the awaits off the
            // caller's synchronization context, and any failure surfaces from Result wrapped in an
            // AggregateException.
            return task.Result;
        }
    }
}
