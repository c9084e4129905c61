/*
 * Turns the parsed rollout configuration into a rule letter and a package download link, both
 * stored on SetupInfo.Current. SaveConfigFile either reuses the letter saved in
 * AccountConfig.locationRolePath or draws a new one by weighted random choice over the "ab_config"
 * entries. It then saves that letter and passes it to GetDownLoadURL, which resolves the version
 * and link from the "version" table. All errors are swallowed, so on failure the singleton keeps
 * its earlier values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Text;
using VoiceChanger.Setup.Common;
using VoiceChanger.Setup.Until;

namespace VoiceChanger.Setup.Accounts
{
    public  class InstallVersion
    {
        /// <summary>
        /// One shared generator for the whole process. Draws come from a single time-seeded
        /// sequence rather than new instances made per call.
        /// </summary>
        private static Random random = new Random();
        /// <summary>
        /// Looks up the rule letter in versionDic. A missing key throws KeyNotFoundException, which
        /// is caught, so the properties set before the throw are kept and the rest are left as they
        /// were.
        /// </summary>
        public static void  GetDownLoadURL(Dictionary<string,string> versionDic,string ruleStr,bool isGetDownLoad)
        {
            try
            {
                // Only a one-character rule reads a version entry. For rule "a",
                // ConfigCurrentVersion = versionDic["a"].
                if(!string.IsNullOrEmpty(ruleStr)&& ruleStr.Length < 2)
                {
                    SetupInfo.Current.ConfigCurrentVersion = versionDic[ruleStr];
                }

                // The link is the fixed package prefix plus versionDic[rule + "-name"], for
                // example the prefix plus the value stored under "a-name".
                SetupInfo.Current.DownLoadURL = SetupInfo.Current.Package_Start_Link + versionDic[ruleStr + "-name"];

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 
        /// 保存灰度配置信息的文件
        /// 
        /// 
        /// </summary>

        public static void SaveConfigFile(Dictionary<string,object> dict, bool isGetDownLoad=false)
        {

            try
            {
                // Fallback rule, kept when no stored rule or weighted pick replaces it. It matches
                // the "a" default in SetupInfo.ConfigRole and in configRoleTraffic.
                string role = "a";

                if (dict.ContainsKey("config"))
                {
                    Dictionary<string, object> config = dict["config"] as Dictionary<string, object>;
                    // Only the presence of the key is checked, not its value. Without "isOpen"
                    // nothing is saved and no link is set.
                    if (config.ContainsKey("isOpen"))//是否开启随机配置
                    {
                        // A stored rule file wins over a fresh draw, so a machine keeps the rule
                        // it got on its first run.
                        if (File.Exists(AccountConfig.locationRolePath))
                        {
                            role = System.IO.File.ReadAllText(AccountConfig.locationRolePath, System.Text.Encoding.UTF8);
                        }
                        else
                        {
                            // The cast expects the entries as an ArrayList. Any other type throws,
                            // and the exception is caught at the end of the method.
                            System.Collections.ArrayList ab_config = (System.Collections.ArrayList)config["ab_config"];
                            List<Dictionary<string, string>> ab_configList = new List<Dictionary<string, string>>();


                            foreach (var v in ab_config)
                            {
                                var ab_configV = v as Dictionary<string, object>; 

                                Dictionary<string, string> ab_configdic = ab_configV.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ToString());
                                ab_configList.Add(ab_configdic);

                            }

                            // Each entry is a dictionary with its values converted to strings.
                            // configRoleTraffic uses only the first key and value of each entry,
                            // as the rule letter and its weight.
                            role = configRoleTraffic(ab_configList, true);

                        }
                        // The rule is written back even when it was just read from the file, so
                        // the file always holds the rule used below.
                        Utils.TxtFileOverwrite(AccountConfig.locationRolePath, role);

                        Dictionary<string, object> versionDic = config["version"] as Dictionary<string, object>;

                        Dictionary<string, string> ndic = versionDic.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ToString());
                        //设置下载链接
                        GetDownLoadURL(ndic, role, isGetDownLoad);

                        SetupInfo.Current.ConfigRole = role;

                    }

                }
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Weighted random choice. Each entry's first value is parsed as a fraction and scaled to
        /// an integer weight. For [{"a":"0.3"},{"b":"0.7"}] the weights are 30 and 70, so i = 100;
        /// a draw below 30 returns "a", and anything else returns "b".
        /// </summary>
        public static string configRoleTraffic(List<Dictionary<string, string>> ab_config, bool isDownLinkRule = false)
        {
            string role = "a";
            try
            {
                // A null or empty list skips the draw and returns "a".
                if (ab_config != null && ab_config.Count >0)
                {
                    int i = 0;
                    foreach (var item in ab_config)
                    {
                        float ratio = StrToFloat(item.First().Value, isDownLinkRule);
                        //需要乘以比例 -> A_100% -> 100->4位小数的点
                        i = i + (int)Math.Round(ratio * 100, 0);
                    }

                    // Next(0, i) draws from 0 to i−1. If every weight rounds to 0, i is 0, the
                    // draw is 0, no running total exceeds it, and the method falls through to "a".
                    int randomNumber = random.Next(0, i);

                    System.Diagnostics.Debug.WriteLine("随机数：" + randomNumber.ToString());
                    int j = 0;//
                    foreach (var item in ab_config)
                    {
                        float ratio = StrToFloat(item.First().Value, isDownLinkRule);
                        j = j + (int)Math.Round(ratio * 100, 0);  // 上限
                        // j is the running upper bound. The first entry whose cumulative weight
                        // passes the draw is chosen, so each entry gets a share of draws equal to
                        // its weight out of i.
                        if (j > randomNumber)
                        {
                            return item.First().Key;
                        }
                    }
                }


            }
            catch (Exception)
            {
            }
            // Returned when the list is empty, when no weight is positive, or when an exception is
            // thrown during the draw.
            return role;
        }


        /// <summary>
        /// Returns 0 for a null input or for text that does not parse. For example, "0.25" gives
        /// 0.25 and "abc" gives 0.
        /// </summary>
        public static float StrToFloat(object FloatString, bool isDownLinkRule = false)
        {
            if (FloatString != null)
            {
                float result;
                // Parses with zh-CN formatting, which uses '.' as the decimal point and ',' as the
                // group separator, so "1,000.5" gives 1000.5 whatever the machine's culture.
                if (System.Single.TryParse(FloatString.ToString(),
                  System.Globalization.NumberStyles.Float |
                  System.Globalization.NumberStyles.AllowLeadingWhite |
                  System.Globalization.NumberStyles.AllowTrailingWhite |
                  System.Globalization.NumberStyles.AllowLeadingSign |
                  System.Globalization.NumberStyles.AllowDecimalPoint |
                  System.Globalization.NumberStyles.AllowThousands |
                  System.Globalization.NumberStyles.AllowExponent,
                 System.Globalization.CultureInfo.GetCultureInfo("zh-CN"), out result))
                {
                    return result;
                }
                else
                {
                    return 0f;
                }
            }
            else
            {
                return 0f;
            }
        }

    }
}
