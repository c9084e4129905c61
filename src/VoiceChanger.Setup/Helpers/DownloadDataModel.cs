/*
 * Holds the fields of the JSON reply that DownloadHelp.GetDownloadData deserializes.
 */
namespace VoiceChanger.Setup.Help
{
    public class  DownloadDataModel
    {
        public bool Succ { get; set; }

        public int StatusCode { get; set; }

        public string Msg { get; set; }

        public string Data { get; set; }

        public long Time { get; set; }
    }
}
