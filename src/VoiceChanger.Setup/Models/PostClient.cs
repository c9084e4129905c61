/*
 * Copies token, sign, secret and domain values from the shared SetupInfo.Current.config_dic into
 * SetupInfo fields. It then POSTs analytics events as JSON to config_domain, with the token and
 * sign sent as headers. SendEventToWM depends on config_domain already being set, for example by
 * SetTokenOrSign, and sends nothing while it is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using VoiceChanger.Setup.Common;

namespace VoiceChanger.Setup.Models
{
    public static class PostClient
    {
        /// <summary>
        /// 从token.txt的内容(config_dic)读取 token、sign、secret、domain
        /// </summary>
        public static void SetTokenOrSign()
        {
            SetupInfo.Current.config_token = ConfigValue("token", SetupInfo.Current.config_token);
            SetupInfo.Current.config_sign = ConfigValue("sign", SetupInfo.Current.config_sign);
            SetupInfo.Current.config_secret = ConfigValue("secret", SetupInfo.Current.config_secret);
            SetupInfo.Current.config_domain = ConfigValue("domain", SetupInfo.Current.config_domain);
        }

        /// <summary>
        /// Returns the entry's string form only when the dictionary exists and holds a non-null
        /// value for key. Otherwise it returns currentValue, so a missing key keeps the existing
        /// setting instead of clearing it. For example, {"token": 123} yields "123".
        /// </summary>
        private static string ConfigValue(string key, string currentValue)
        {
            Dictionary<string, object> dic = SetupInfo.Current.config_dic;
            if (dic != null && dic.TryGetValue(key, out object value) && value != null)
            {
                return value.ToString();
            }
            return currentValue;
        }

        /// <summary>
        /// 上报统计事件到 config_domain
        /// </summary>
        public static void SendEventToWM(Dictionary<string, object> analysisData)
        {
            if (string.IsNullOrEmpty(SetupInfo.Current.config_domain))
            {
                return;
            }
            try
            {
                // The JSON is encoded as UTF-8 first, so ContentLength counts bytes rather than
                // characters.
                byte[] body = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(analysisData));
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(SetupInfo.Current.config_domain);
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                request.Headers.Add("token", SetupInfo.Current.config_token);
                request.Headers.Add("sign", SetupInfo.Current.config_sign);
                request.ContentLength = body.Length;
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(body, 0, body.Length);
                }
                // Getting and disposing the response completes the exchange; the response body is
                // ignored and an HTTP error status surfaces as a WebException.
                using (request.GetResponse())
                {
                }
            }
            catch (Exception)
            {
                //上报失败
            }
        }
    }
}
