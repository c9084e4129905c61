/*
 * Reports installer progress as analytics events. Each public Track method names a step, mostly by
 * a fixed Chinese state text, and passes it with an optional reason to RecordInstallerStep. That
 * method clips the reason, wraps the step through AnalysisData.GetAnalysisData under the event
 * name install_progress, and hands it to PostClient.SendEventToWM. The static SemDic holds the
 * values AnalysisData reads to add file-name and campaign fields to every event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VoiceChanger.Setup;
using VoiceChanger.Setup.Models;

namespace VoiceChanger.Setup.Help
{
    public class SendNetPowerTools
    {
        /// <summary>
        /// AnalysisData reads fName, groupid, planid, keywordid, y_adid and yclid from here,
        /// turning each value into text and clipping it to under 500 chars.
        /// </summary>
        public static Dictionary<string, object> SemDic = new Dictionary<string, object>();
        public static string DownExeName = "";
        public static string AssociRule = "";
        public static string IsDistributeSuc = "";
        public static bool IsSend = false;
        /// <summary>
        /// savePath is clipped and sent as exeSavePath. If building or sending that event throws, a
        /// second event with the crash state and the exception message is tried, and a failure
        /// there is ignored.
        /// </summary>
        public static void TrackApplicationStartFailedLocation(String savePath,String runPath)
        {
            try
            {
               
                    Dictionary<string, object> eventParams = new Dictionary<string, object>();
                    eventParams.Add("state", "运行主项目失败");

                    if (!String.IsNullOrEmpty(savePath))
                    {
                        eventParams.Add("exeSavePath", AnalysisData.ClipStringToShort(savePath));
                    }
                    Dictionary<string, object> analysisData = AnalysisData.GetAnalysisData("install_progress", eventParams);
                    PostClient.SendEventToWM(analysisData);
                
            }
            catch (Exception error)
            {
                try
                {
                   

                    Dictionary<string, object> eventParams = new Dictionary<string, object>();
                    eventParams.Add("state", "运行主项目崩溃");
                    if (!String.IsNullOrEmpty(error.Message))
                    {
                        eventParams.Add("failReason", AnalysisData.ClipStringToShort(error.Message));
                    }
                    Dictionary<string, object> analysisData = AnalysisData.GetAnalysisData("install_progress", eventParams);
                    PostClient.SendEventToWM(analysisData);
                
                }catch(Exception) { }
            }
        }
        public static void TrackInstallerBegin()
        {
            RecordInstallerStep(state: "安装器启动");
        }

        public static void TrackInstallerInstallClick()
        {
            RecordInstallerStep(state: "点击安装按钮");
        }

        public static void TrackClearFailed(string reason)
        {
            RecordInstallerStep(state: "清除文件失败", failReason: reason);
        }

        public static void TrackInstallerDownloadSuccess()
        {
            RecordInstallerStep(state: "下载成功");
        }

        /// <summary>
        /// The size is appended to the text and sent under the custom key instead of state. Unlike
        /// most steps, any failure is swallowed here.
        /// </summary>
        public static void TrackDownOverDataNum(long fileSize)
        {
            try
            {
                RecordInstallOverData(state: "下载完成，文件大小 "+fileSize);
            }
            catch (Exception)
            {

            }
        }
        
        /// <summary>
        /// eventName becomes the state text itself rather than a fixed label.
        /// </summary>
        public static void TrackInstallerCheck(string eventName, string msg)
        {
            RecordInstallerStep(state: eventName, failReason: msg);
        }
        
        public static void TrackInstallerDownloadFailed(string reason)
        {
            RecordInstallerStep(state: "下载失败", failReason: reason);
        }
        
        public static void TrackInstallerInstalledFailed(string reason)
        {
            RecordInstallerStep(state: "安装失败", failReason: reason);
        }
        
        public static void TrackInstallerInstalledSuccess()
        {
            RecordInstallerStep(state: "install_succ");
        }
        
        public static void TrackWin10LowReport()
        {
            RecordInstallerStep(state: "安装win10一下");
        }
        
        public static void TrackInstallerStartClick()
        {
            RecordInstallerStep(state: "点击启动按钮");
        }
        
        /// <summary>
        /// The reason is the name of the installer's current StateEnum value.
        /// </summary>
        public static void TrackInstallerCancelClick(StateEnum state)
        {
            RecordInstallerStep(state: "点击取消按钮", failReason: state.ToString());
        }
        
        public static void TrackInstallerStartSuccess()
        {
            RecordInstallerStep(state: "成功启动软件");
        }
        
        public static void TrackInstallerStartFailed(string reason)
        {
            RecordInstallerStep(state: "启动软件失败", failReason: reason);
        }

        public static void TrackInstallerAbnormal(string exp)
        {
            RecordInstallerStep(state: "安装器全局异常", failReason: exp);
        }

        public void RecordException(string message, Exception exception)
        {
            
        }

        /// <summary>
        /// With isKid false, a fixed text is sent and kids is ignored. With isKid true, an empty
        /// kids sends no failReason.
        /// </summary>
        public static void TrackKidDownComplete(bool isKid,string kids="")
        {
            RecordInstallerStep(state: "kid获取", failReason: isKid?kids:"未获取到kid");
        }
        public static void TrackKidDownFail(string reasons)
        {
            RecordInstallerStep(state: "kid获取失败", failReason: reasons);
        }
        /// <summary>
        /// A null or empty reason leaves failReason out. Exceptions from GetAnalysisData or sending
        /// reach the Track caller, because these wrappers do not catch them.
        /// </summary>
        private static void RecordInstallerStep(string state, string failReason = "")
        {
            Debug.WriteLine($"{state} msg:{failReason}");
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("state", state);
            if (!String.IsNullOrEmpty(failReason))
            {
                eventParams.Add("failReason", AnalysisData.ClipStringToShort(failReason));
            }

            Dictionary<string, object> analysisData = AnalysisData.GetAnalysisData("install_progress",eventParams);
            
            PostClient.SendEventToWM( analysisData);
        }

        /// <summary>
        /// Sends the text under custom, with no state or failReason field.
        /// </summary>
        private static void RecordInstallOverData(string state)
        {
            Debug.WriteLine($"{state}");
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("custom", state);
                


            Dictionary<string, object> analysisData = AnalysisData.GetAnalysisData("install_progress", eventParams);

            PostClient.SendEventToWM(analysisData);
        }
    }
}
