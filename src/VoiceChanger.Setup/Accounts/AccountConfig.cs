/*
 * Downloads and parses two JSON configuration files and caches them on disk: an account file whose
 * parsed dictionary goes into SetupInfo.Current.config_dic, and a rollout-rule file that
 * InstallVersion uses to pick a rule letter and a download link. Every path, URL and result is
 * held on the shared SetupInfo.Current singleton. The instance path runs DownloadFile, then
 * downLoadOver, then SureDelegate. CompleteDownConfigFile does the same download and parse but
 * reports success as a bool. Each network, file or parse error is caught and dropped, so a failure
 * shows only as state left unset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using VoiceChanger.Setup.Common;
using VoiceChanger.Setup.Until;
using VoiceChanger.Setup.ViewModel;

namespace VoiceChanger.Setup.Accounts
{
    public class AccountConfig
    {
        /// <summary>
        /// 灰度配置规则的文件名
        /// </summary>
        public static string SaveRoleFileName = SetupInfo.Current.GrayRoleFileName??"";

        /// <summary>
        /// 灰度配置规则的文件路径
        /// </summary>
        public static string locationRolePath = Utils.CreateUserRoleFilePath(SaveRoleFileName, SetupInfo.Current.Role_OutermostFolder);

        public delegate void AccountConfigDelegate();

        /// <summary>
        /// Callback raised only at the end of a successful downLoadOver. It is not raised when the
        /// download or the parse fails.
        /// </summary>
        public AccountConfigDelegate SureDelegate { get; set; }
        /// <summary>
        /// Downloads the account file to the same path downLoadOver later reads, which keeps the
        /// write and the read pointing at one file.
        /// </summary>
        public void DownLoadAccountConfig()
        {
            DownloadFile(SetupInfo.Current.url, SetupInfo.Current.AccountLocationPath);
        }

        /// <summary>
        /// downLoadOver always reads SetupInfo.Current.AccountLocationPath, not locationPath, so
        /// the parse sees this download only when the two paths are equal. Any exception skips
        /// downLoadOver and SureDelegate.
        /// </summary>
        public void DownloadFile(string url, string locationPath)
        {
            try
            {
                //下载文件地址
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                //工具类 接受响应报文
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                //从响应把正文得到
                Stream responseStream = response.GetResponseStream();
                //创建本地文件地址 写入流
                Stream fileStream = new FileStream(locationPath, FileMode.Create);
                // Copies the body in 2048-byte chunks until Read returns 0. FileMode.Create above
                // truncates any older copy first, so a shorter new file leaves no stale tail.
                byte[] bytes = new byte[2048];
                int currCount = responseStream.Read(bytes, 0, bytes.Length);
                while (currCount > 0)
                {
                    fileStream.Write(bytes, 0, currCount);
                    currCount = responseStream.Read(bytes, 0, bytes.Length);
                }
                // The file stream is closed before downLoadOver reads the file, so all written
                // bytes are flushed and the file is no longer held open.
                fileStream.Close();
                responseStream.Close();
                //调用accountConfig读取文件的方法
                downLoadOver();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 下载token.txt文件成功后
        /// </summary>
        public void downLoadOver()
        {
            try
            {
                // If the file is missing, or reading or parsing throws, config_dic keeps its
                // previous value and SureDelegate is not raised.
                if (File.Exists(SetupInfo.Current.AccountLocationPath))
                {
                    //读取文件成功
                    //读取文件
                    string str = System.IO.File.ReadAllText(SetupInfo.Current.AccountLocationPath, System.Text.Encoding.UTF8);
                    var dict = JsonToDictionary(str);



                    // config_dic is assigned before SetTokenOrSign is called and before the
                    // callback fires, so both run after the new dictionary is in place.
                    SetupInfo.Current.config_dic = dict;

                    Models.PostClient.SetTokenOrSign();
                    SureDelegate?.Invoke();
                }
                else
                {
                    //读取文件失败

                }
            }
            catch (Exception)
            {
                //读取文件失败   

            }
        }

        /// <summary>
        /// Parses a JSON object into nested dictionaries. Any parse error is rethrown as a plain
        /// Exception that keeps only the original message.
        /// </summary>
        public Dictionary<string, object> JsonToDictionary(string jsonData)
        {
            JavaScriptSerializer jss = new JavaScriptSerializer();
            try
            {

                return jss.Deserialize<Dictionary<string, object>>(jsonData);
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// 灰度配置
        /// </summary>
        public static void DownLoadAppConfig(bool isGetDownLoad = false)
        {
            try
            {
                // Uses the cached rollout JSON when it exists. Otherwise the else branch downloads
                // it from GrayUrl into the same path, then hands it to SaveConfigFile.
                if (File.Exists(SetupInfo.Current.GrayRoleLocationPath))
                {
                    string str = System.IO.File.ReadAllText(SetupInfo.Current.GrayRoleLocationPath, System.Text.Encoding.UTF8);
                    JavaScriptSerializer jss = new JavaScriptSerializer();

                    var dict = jss.Deserialize<Dictionary<string, object>>(str);


                    // If no rule has been stored yet, SaveConfigFile draws one, saves it and sets
                    // the link. The else branch reuses the stored letter, so repeated runs keep
                    // the same rule.
                    if (!File.Exists(locationRolePath))
                    {

                        InstallVersion.SaveConfigFile(dict, isGetDownLoad);
                    }
                    else
                    {
                        //读取灰度规则
                        string str2 = System.IO.File.ReadAllText(locationRolePath, System.Text.Encoding.UTF8);

                        //基础渠道名称
                        Dictionary<string, object> config = dict["config"] as Dictionary<string, object>;


                        // Each version value is converted with ToString so GetDownLoadURL can look
                        // it up as a string, for example under the rule letter and under the
                        // letter plus "-name".
                        Dictionary<string, object> dic = config["version"] as Dictionary<string, object>;
                        //获取链接
                        Dictionary<string, string> ndic = dic.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ToString());

                        //设置下载链接
                        InstallVersion.GetDownLoadURL(ndic, str2, isGetDownLoad);

                        // Set after GetDownLoadURL, so ConfigRole follows the stored rule even
                        // when the URL lookup failed inside GetDownLoadURL.
                        SetupInfo.Current.ConfigRole = str2;
                    }
                }
                else
                {
                    //下载文件地址
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(SetupInfo.Current.GrayUrl);
                    //工具类 接受响应报文
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    //从响应把正文得到
                    Stream responseStream = response.GetResponseStream();
                    //创建本地文件地址
                    Stream fileStream = new FileStream(SetupInfo.Current.GrayRoleLocationPath, FileMode.Create);
                    byte[] bytes = new byte[2048];
                    int currCount = responseStream.Read(bytes, 0, bytes.Length);
                    while (currCount > 0)
                    {
                        fileStream.Write(bytes, 0, currCount);
                        currCount = responseStream.Read(bytes, 0, bytes.Length);
                    }
                    fileStream.Close();
                    responseStream.Close();
                    //读取文件
                    if (File.Exists(SetupInfo.Current.GrayRoleLocationPath))
                    {
                        string str = System.IO.File.ReadAllText(SetupInfo.Current.GrayRoleLocationPath, System.Text.Encoding.UTF8);
                        JavaScriptSerializer jss = new JavaScriptSerializer();

                        var dict = jss.Deserialize<Dictionary<string, object>>(str);


                        // A fresh download always goes through SaveConfigFile, which reuses a
                        // stored rule file if one exists, or draws and saves a new rule.
                        InstallVersion.SaveConfigFile(dict, isGetDownLoad);

                        Debug.WriteLine(dict);
                    }
                }


            }
            catch (Exception)
            {
                //读取灰度规则失败

            }

        }

        /// <summary>
        /// 完整的下载config文件
        /// </summary>
        /// <returns></returns>
        public static bool CompleteDownConfigFile()
        {

            // Synchronous form of DownLoadAccountConfig. It returns true only when the download,
            // the parse and SetTokenOrSign all finish without an exception. It does not raise
            // SureDelegate.
            try
            {
                //下载文件地址
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(SetupInfo.Current.url);
                //工具类 接受响应报文
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                //从响应把正文得到
                Stream responseStream = response.GetResponseStream();
                //创建本地文件地址
                Stream fileStream = new FileStream(SetupInfo.Current.AccountLocationPath, FileMode.Create);
                byte[] bytes = new byte[2048];
                int currCount = responseStream.Read(bytes, 0, bytes.Length);
                while (currCount > 0)
                {
                    fileStream.Write(bytes, 0, currCount);
                    currCount = responseStream.Read(bytes, 0, bytes.Length);
                }
                fileStream.Close();
                responseStream.Close();
                //调用accountConfig读取文件的方法
                if (File.Exists(SetupInfo.Current.AccountLocationPath))
                {
                    string str = System.IO.File.ReadAllText(SetupInfo.Current.AccountLocationPath, System.Text.Encoding.UTF8);
                    JavaScriptSerializer jss = new JavaScriptSerializer();

                    var dict = jss.Deserialize<Dictionary<string, object>>(str);

                    SetupInfo.Current.config_dic = dict;

                    Models.PostClient.SetTokenOrSign();
                    return true;
                }

            }
            catch (Exception)
            {

            }
            // Reached when the file is missing after the download or when any step threw.
            // config_dic may still hold its earlier value.
            return false;
        }
    }
}
