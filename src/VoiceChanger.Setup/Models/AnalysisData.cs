/*
 * Assembles the event dictionaries that the installer's tracking calls send. Each event gets a
 * copy of a cached block of user, app, device, geo, id and channel data, plus a session id, the
 * event name, the Unix time and the caller's parameters. The block is built once from SetupInfo
 * and LocalInfoReader. On each call, AddUserKid adds file-name and campaign values from
 * SendNetPowerTools.SemDic into its user part. Helpers hash strings with MD5, reshape version
 * codes and clip text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using VoiceChanger.Setup.Common;
using VoiceChanger.Setup.Help;

namespace VoiceChanger.Setup.Help
{
    class AnalysisData
    {
        /// <summary>
        /// These static initializers read SetupInfo.Current and the assembly version when the class
        /// is first used, so SetupInfo must be ready before the first tracking call.
        /// </summary>
        static string AppName = SetupInfo.Current.PackageName;

        static string AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        /// <summary>
        /// One GUID per process, sent as "s" with every event of this run.
        /// </summary>
        static string SessionID = Guid.NewGuid().ToString();
        public static string AppChannelName = SetupInfo.Current.Platform.ToString();

        /// <summary>
        /// Counts calls to GetAnalysisData; the first event sends totalCount "1".
        /// </summary>
        static int TotalEventCount = 0;

        static Dictionary<string, object> StandardData;



        /// <summary>
        /// The caller's eventParams dictionary is changed: active_tag and totalCount are added to
        /// it. Passing a dictionary that already holds either key, or reusing one dictionary for
        /// two events, throws ArgumentException.
        /// </summary>
        public static Dictionary<string ,object> GetAnalysisData(string eventName,
            Dictionary<string ,object> eventParams)
        {

            TotalEventCount++;
            eventParams.Add("active_tag", "yes");
            eventParams.Add("totalCount", TotalEventCount.ToString());

            // The copy keeps the per-event keys s, en, et and ep out of the cache, but the nested
            // u, a, d and g dictionaries are shared rather than copied.
            Dictionary<string, object> mainData = new Dictionary<string, object>(GetStandardData());
            mainData.Add("s", SessionID);

            mainData.Add("en", eventName);
            long currentDatetime = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();
            mainData.Add("et", currentDatetime);
            mainData.Add("ep", eventParams);
            return mainData;
        }

        static Dictionary<string, object> GetStandardData()
        {
            if(StandardData == null)
            {
                Dictionary<string, object> standardData = new Dictionary<string, object>();
                standardData.Add("u", GetUserInfoData());
                standardData.Add("a", GetAppInfoData());
                standardData.Add("d", GetDeviceInfoData());
                // Base64 of the MAC text followed by the package name, one byte per char, so the
                // chars "ABC" would give QUJD.
                standardData.Add("id",Convert.ToBase64String((LocalInfoReader.Instance.MACAddress + AnalysisData.AppName).Select(v => (byte)v).ToArray()));
                standardData.Add("c", AnalysisData.AppChannelName);
                standardData.Add("g", GetGeoInfoData());
                StandardData = standardData;
            }
            // Runs on every call, not only the first, so SemDic values set after the block was
            // built still reach its u entry.
            AddUserKid();
            return StandardData;
            

        }

        /// <summary>
        /// vc repeats the av version string, ns and fa both carry the channel, and sm is the MD5
        /// hex of the package name.
        /// </summary>
        static Dictionary<string,object> GetAppInfoData()
        {
            Dictionary<string, object> appInfoData = new Dictionary<string, object>();
            try
            {

                appInfoData.Add("ad", AnalysisData.AppName);
                appInfoData.Add("av", AnalysisData.AppVersion);
                appInfoData.Add("vc", AnalysisData.AppVersion);
                appInfoData.Add("ns", AnalysisData.AppChannelName);
                appInfoData.Add("fa", AnalysisData.AppChannelName);
                appInfoData.Add("g", "true");
                appInfoData.Add("sm", GetMD5WithString(AnalysisData.AppName));

                return appInfoData;
            }catch(Exception)
            {
                return appInfoData;
            }
        }

        /// <summary>
        /// fName is added only for the Official platform and only when it clips to non-blank text.
        /// If anything throws, the result falls back to ip and v alone.
        /// </summary>
        static Dictionary<string,object> GetUserInfoData()
        {
            try
            {

                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("ip", LocalInfoReader.Instance.IPAddress);
                if (SetupInfo.Current.Platform == Models.PublishPlatform.Official)
                {
                    //仅官方版本下添加下载包名
                    if (SendNetPowerTools.SemDic != null && SendNetPowerTools.SemDic.TryGetValue("fName", out var fNameValue))
                    {
                        var fName = AnalysisData.ClipStringToShort(fNameValue);
                        if (!string.IsNullOrWhiteSpace(fName))
                        {
                            userInfo["fName"] = fName;
                        }
                    }
                }
                userInfo.Add("v", "false");
                return userInfo;
            }catch(Exception)
            {
                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("ip", LocalInfoReader.Instance.IPAddress);
                userInfo.Add("v", "false");
                return userInfo;
            }
            
        }

        /// <summary>
        /// d, o and w all carry the MAC value. fi and lu are both the build time in Unix seconds,
        /// which stays fixed because the block is cached.
        /// </summary>
        static Dictionary<string, object>  GetDeviceInfoData()
        {
            Dictionary<string, object> device = new Dictionary<string, object>();

            long currentDatetime = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();
            device.Add("d", LocalInfoReader.Instance.MACAddress);
            device.Add("o", LocalInfoReader.Instance.MACAddress);
            device.Add("w", LocalInfoReader.Instance.MACAddress);
            device.Add("c", LocalInfoReader.Instance.Category);
            device.Add("os", LocalInfoReader.Instance.OS);
            device.Add("ov", LocalInfoReader.Instance.OSVersion);
            device.Add("lg", LocalInfoReader.Instance.Language);
            device.Add("db", LocalInfoReader.Instance.DeviceBrand);
            device.Add("dm", LocalInfoReader.Instance.DeviceModels);
            device.Add("pm", LocalInfoReader.Instance.PhysicalMemory);
            device.Add("sh", LocalInfoReader.Instance.ScreenHeight);
            device.Add("sw", LocalInfoReader.Instance.ScreenWidth);
            device.Add("s", "2");

            device.Add("fi", currentDatetime);
            device.Add("lu", currentDatetime);
            device.Add("biosUuid", LocalInfoReader.Instance.Uuid);
            device.Add("cpuId", LocalInfoReader.Instance.CpuId);
            device.Add("machineGuid", LocalInfoReader.Instance.MachineGUID);
            return device;
        }

        static Dictionary<string, object> GetGeoInfoData()
        {
            Dictionary<string,object>  geo = new Dictionary<string, object> ();
            geo.Add("z", LocalInfoReader.Instance.TimeZone);
            geo.Add("c", LocalInfoReader.Instance.Country);
            return geo;
        }

        /// <summary>
        /// Needs StandardData to exist; if it is null, the exception is caught and nothing changes.
        /// </summary>
        public static void AddUserKid()
        {
            try
            {
                StandardData.TryGetValue("u", out object value);
                Dictionary<string, object> userData = (Dictionary<string, object>)value;
                AddOfficialFileNameToUserInfo(userData);
                // Campaign keys are copied only while u has no kid entry, each clipped by
                // ClipStringToShort. Add throws on a key already present; the catch absorbs that,
                // and the keys after it are skipped.
                if (!userData.ContainsKey("kid"))
                {
                    if(SendNetPowerTools.SemDic != null && SendNetPowerTools.SemDic.Keys.Count > 0)
                    {
                        //kid为空 并且semDic有值
                        if (SendNetPowerTools.SemDic.ContainsKey("groupid"))
                        {
                            userData.Add("groupid", ClipStringToShort(SendNetPowerTools.SemDic["groupid"]));
                        }
                        if (SendNetPowerTools.SemDic.ContainsKey("planid"))
                        {
                            userData.Add("planid", ClipStringToShort(SendNetPowerTools.SemDic["planid"]));
                        }
                        if (SendNetPowerTools.SemDic.ContainsKey("keywordid"))
                        {
                            userData.Add("keywordid", ClipStringToShort(SendNetPowerTools.SemDic["keywordid"]));
                        }
                        if (SendNetPowerTools.SemDic.ContainsKey("y_adid"))
                        {
                            userData.Add("y_adid", ClipStringToShort(SendNetPowerTools.SemDic["y_adid"]));
                        }
                        if (SendNetPowerTools.SemDic.ContainsKey("yclid"))
                        {
                            userData.Add("yclid", ClipStringToShort(SendNetPowerTools.SemDic["yclid"]));
                        }
                    }

                    StandardData.Remove("u");
                    StandardData.Add("u", userData);
                }
            }catch(Exception)
            {

            }
        }

        /// <summary>
        /// Writes through the indexer, so repeated calls replace fName instead of throwing.
        /// </summary>
        private static void AddOfficialFileNameToUserInfo(Dictionary<string, object> data)
        {
            if (SetupInfo.Current.Platform == Models.PublishPlatform.Official)
            {
                if (SendNetPowerTools.SemDic != null && SendNetPowerTools.SemDic.TryGetValue("fName", out var fNameValue))
                {
                    var fName = AnalysisData.ClipStringToShort(fNameValue);
                    if (!string.IsNullOrWhiteSpace(fName))
                    {
                        data["fName"] = fName;
                    }
                }
            }
        }
        /// <summary>
        /// Each hash byte becomes two lowercase hex digits, so MD5's 16 bytes give 32 characters
        /// and the final PadLeft adds nothing. A null source throws.
        /// </summary>
        public static string GetMD5WithString(string source)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] fromData = Encoding.UTF8.GetBytes(source);
            byte[] targetData = md5.ComputeHash(fromData, 0, fromData.Length);
            md5.Clear();
            string str = string.Empty;
            for (int i = 0; i < targetData.Length; i++)
            {
                str += Convert.ToString(targetData[i], 16).PadLeft(2, '0');
            }
            str = str.PadLeft(32, '0');
            return str;
        }

        /// <summary>
        /// Dots become dashes and the channel and .vid are appended, so 1.2.3 on channel Official
        /// gives 1-2-3-Official.vid. A null code gives source.vid.
        /// </summary>
        public static string ChangeChannelVersionCode(string versionCode)
        {
            try
            {
                string finalResult = "";
                List<string> codeList = new List<string>(versionCode.Split('.'));
                foreach (string code in codeList)
                {
                    if (String.IsNullOrEmpty(finalResult))
                    {
                        finalResult = code;
                    }
                    else finalResult = finalResult + "-" + code;
                }
                finalResult = finalResult + "-" + AppChannelName;

                return finalResult + ".vid";
            }catch(Exception)
            {
                return "source.vid";
            }
        }

        /// <summary>
        /// Null gives an empty string, and text up to 500 chars is returned as is. Longer text is
        /// cut to its first 499 chars.
        /// </summary>
        public static string ClipStringToShort(Object msg)
        {
            try
            {
                string content = msg?.ToString();
                if (!String.IsNullOrEmpty(content))
                {
                    return content.Length > 500 ? content.Substring(0, 499) : content;
                }
                else return "";
            }catch(Exception)
            {
                return "";
            }
        }
    }
}
