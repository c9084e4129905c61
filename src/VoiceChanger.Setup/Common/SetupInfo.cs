/*
 * Holds the installer's shared settings and runtime state in a single lazily created instance
 * reached through Current. The private constructor assigns the fixed names, folders and URLs, then
 * SetData builds the local file paths from them. AccountConfig and InstallVersion read these
 * values and write back the downloaded config dictionary, the chosen rule, the version and the
 * download link. Only some properties raise PropertyChanged for WPF bindings; the rest are plain
 * fields or auto-properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using VoiceChanger.Setup.Models;
using VoiceChanger.Setup.Until;
using VoiceChanger.Setup.ViewModel;

namespace VoiceChanger.Setup.Common
{
    /// <summary>
    /// 安装相关信息
    /// </summary>
    public class SetupInfo : INotifyPropertyChanged
    {
        // 懒加载实例
        private static readonly Lazy<SetupInfo> _instance = new Lazy<SetupInfo>(() => new SetupInfo(), true);

        /// <summary>
        /// Lazy is created with thread safety enabled, so concurrent first access still runs the
        /// constructor once.
        /// </summary>
        public static SetupInfo Current => _instance.Value;


        /// <summary>
        /// Lets startup code adjust the instance in one callback. It returns false if the callback
        /// throws, and any assignments made before the throw stay in place.
        /// </summary>
        public bool Init(Action<SetupInfo> initAction)
        {
            try
            {
                if (initAction != null)
                {
                    initAction(this);
                }
                return true;
            }
            catch
            {

                return false;
            }
        }

        private string _appName;
        private string appIconPath;
        /// <summary>
        /// Static copy of AppName. SetData fills it only during construction, so later AppName
        /// changes do not update it.
        /// </summary>
        public static string StaticAppName { get; set; }

        public string PackageName { get; set; } = "win.wonderful.voicechange";
        public string SetupIndetifity { get; set; } = "Hai";
        public string MainProhectName { get; set; } = "VoiceChanger.Shell.exe";

        public string AppRegPath { get; set; }= "HKEY_CURRENT_USER\\Software\\Wonderful\\WonderfulVoxMagic";
        //指定语言
        private string culture_Name = CultureInfo.CurrentUICulture.Name;
        //指定语言
        private string langCode = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; // 获取当前 UI 文化的双字母语言代码
        //规則
        public string ConfigRole = "a";

        //下载外链
        public string Package_Start_Link = "https://wallpaper.jalbera.com/web/package/";

        private string accountFileName;
        //token.txt文件夹名
        private string accountFolder;
        //安装位置
        private string installerDir;

        /// <summary>
        /// Parsed account JSON, assigned by AccountConfig after a successful download. It stays
        /// null until then.
        /// </summary>
        public Dictionary<string, object> config_dic;

        public string config_sign = "";
        public string config_secret = "";
        public string config_token = "";
        public string config_domain = "";

        public string BD_Url = "";
        public Dictionary<string, object> SemDic = new Dictionary<string, object>();

        public string DownExeName = "";

        public string AssociRule = "";

        public string IsDistributeSuc = "";

        public bool IsSend = false;
        /// <summary>
        /// SetData runs last because it combines the file-name and folder properties assigned
        /// above. Changing those properties afterwards does not rebuild the derived paths.
        /// </summary>
        private SetupInfo()
        {
            Platform = PublishPlatform.Official;
            InstallerDir = "VoxMagic";
            AppName = "VoxMagic";
            PackageName = "win.wonderful.voicechange";
            AppIconPath = "/VoiceChanger.Setup;component/Images/logo.ico";

            GrayUrl = $"https://wallpaper.jalbera.com/web/SemConfig/VoxMagic/VoxMagic-Official.json";
            AccountFileName = "token.txt";
            url = $"https://wallpaper.jalbera.com/web/SemConfig/VoxMagic/token.txt";
            Role_OutermostFolder = "WonderfulVoxMagicConfig";
            Role_InnerFileName = "VoxMagic-Official";

            MainProhectName = "VoiceChanger.Shell.exe";
            AccountFolder = "WonderfulVoxMagicInstaller";


            SetData();
        }
        /// <summary>
        /// Derives the rule-letter file name (.txt) and the path of the downloaded rollout JSON
        /// (.json) from Role_InnerFileName, and the account file path from AccountFileName and
        /// AccountFolder.
        /// </summary>
        private void SetData()
        {
            SetupInfo.StaticAppName = AppName;
            GrayRoleFileName = Role_InnerFileName + ".txt";
            GrayRoleLocationPath = Utils.CreateUserRoleFilePath( Role_InnerFileName + ".json", Role_OutermostFolder);
            AccountLocationPath = Utils.CreateUserRoleFilePath(AccountFileName, AccountFolder);

        }

        /// <summary>
        /// 应用名称
        /// </summary>
        public string AppName
        {
            get => _appName;
            // AppName, AppIconPath, InstallerDir and ConfigCurrentVersion raise PropertyChanged on
            // every set, even when the value is unchanged. The other properties notify no binding.
            set
            {
                _appName = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// 打包标志
        /// </summary>
        public PublishPlatform Platform { get; set; }
        /// <summary>
        /// 安装程序的Logo,不能用BitmapImage，只能是字符串，否则SetupInfo生成的json转不出来数据
        /// </summary>
        public string AppIconPath
        {
            get { return appIconPath; }
            set { appIconPath = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// token.txt
        /// </summary>
        public string AccountFileName { get => accountFileName; set { accountFileName = value; } }
        /// <summary>
        /// token.txt文件夹名
        /// </summary>

        public string AccountFolder { get => accountFolder; set { accountFolder = value; } }
        /// <summary>
        /// 创建token.txt的地址
        /// </summary>
        public string AccountLocationPath { get; set; }
        /// <summary>
        /// 安装位置 存放路径
        /// </summary>
        public string InstallerDir
        {
            get { return installerDir; }
            set
            {
                installerDir = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///灰度规则下载链接
        /// </summary>
        public string GrayUrl { get; set; }
        /// <summary>
        ///灰度规则文件夹
        /// </summary>
        public string Role_OutermostFolder { get; set; }
        /// <summary>
        /// 灰度规则文件名称
        /// </summary>

        public string Role_InnerFileName { get; set; }
        /// <summary>
        /// 灰度规则下载后的文件名称
        /// </summary>

        public string GrayRoleFileName { get; set; }
        //灰度规则文件夹地址
        /// <summary>
        /// 灰度规则文件夹地址
        /// </summary>
        public string GrayRoleLocationPath { get; set; }
        /// <summary>
        /// 指定语言  "zh-CN",   zh-Hant  ( "zh-Hant-CN")
        /// </summary>
        public String UICulture_Name
        {
            // Starts as the UI culture name captured when the singleton was created. It changes
            // only through this setter and raises no change notification.
            get { return culture_Name; }
            set { culture_Name = value; }
        }

        /// <summary>
        /// Initially the two-letter code of the UI culture at creation time, for example "zh" for
        /// zh-CN.
        /// </summary>
        public string LangCode
        {
            get
            {
                return langCode;
            }

            set
            {
                langCode = value;
            }
        }

        //配置表当前版本
        private string configCurrentVersion;
        /// <summary>
        /// Set by InstallVersion.GetDownLoadURL only for one-character rules, and it notifies bound
        /// views when it changes.
        /// </summary>
        public string ConfigCurrentVersion
        {
            get { return configCurrentVersion; }
            set { configCurrentVersion = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Package prefix plus the version's "-name" entry, set by GetDownLoadURL. It raises no
        /// change notification.
        /// </summary>
        public string DownLoadURL { get; set; }
        //config文件地址
        public string url { get; set; }

        //安装程序默认语言
        public void LoadChangeLanguage()
        {
        }

        /// <summary>
        /// 改变语言弹出框的数据
        /// </summary>
        /// <returns></returns>
        public List<ArchiveLanguage> GetLanguageChangeLocationData()
        {

            // Builds a new list of 18 entries on each call. "zh" appears twice, for zh-CN and
            // zh-Hant, so Code alone does not identify one entry.
            return new List<ArchiveLanguage>()
            {
               new ArchiveLanguage{ Code="ar", Language="ar-SA" },
               new ArchiveLanguage{ Code="bn", Language="bn-BD" },
               new ArchiveLanguage{ Code="de", Language="de-DE" },
               new ArchiveLanguage{ Code="en", Language="en-US" },
               new ArchiveLanguage{ Code="es", Language="es-ES" },
               new ArchiveLanguage{ Code="fr", Language="fr-FR" },
               new ArchiveLanguage{ Code="hi", Language="hi-IN" },
               new ArchiveLanguage{ Code="id", Language="id-ID" },
               new ArchiveLanguage{ Code="it", Language="it-IT" },
               new ArchiveLanguage{ Code="ja", Language="ja-JP" },
               new ArchiveLanguage{ Code="ko", Language="ko-KR" },
               new ArchiveLanguage{ Code="pt", Language="pt-PT" },
               new ArchiveLanguage{ Code="ru", Language="ru-RU" },
               new ArchiveLanguage{ Code="th", Language="th-TH" },
               new ArchiveLanguage{ Code="tr", Language="tr-TR" },
               new ArchiveLanguage{ Code="vi", Language="vi-VN" },
               new ArchiveLanguage{ Code="zh", Language="zh-CN" },
               new ArchiveLanguage{ Code="zh", Language="zh-Hant" }
            };
        }

        #region property changed
        /// <summary>
        /// 属性改变的请求通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 触发属性改变事件的处理方法
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The property name comes from CallerMemberName, so setters call this with no argument
            // and report their own name.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
