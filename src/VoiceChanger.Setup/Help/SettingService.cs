/*
 * Manages the installer's UI language through a lazily created instance. LanguageList is built
 * once by reflection over the LanguageType enum fields that carry LanguageAttribute, sorted by
 * field name. Setting Language maps the code through LanguageHelper, picks the matching preloaded
 * XAML resource dictionary (or en-US), moves it to the end of the merged dictionaries, and raises
 * LanguageChangedHandler. CurrentItem and Language update each other: a LanguageModel assigned to
 * CurrentItem goes through the Language setter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using VoiceChanger.Setup.Common;

namespace VoiceChanger.Setup.Help
{
    /// <summary>
    /// 设置相关服务
    /// </summary>
    public class SettingService : BaseService
    {
        // 初叫化SettingService实例
        private static SettingService _instance = null;

        //语言CultureInfo.Name
        private string langCode = null;

        //语言部分代码
        private string _language = string.Empty;

        //单例实例
        public static SettingService Instance
        {
            // Created on first access with no locking, so the first call should come from a single
            // thread, such as the UI thread.
            get
            {
                if (_instance == null)
                {
                    _instance = new SettingService();
                }
                return _instance;
            }
        }

        public delegate void LanguageChangedEvent(string region);//定义委托，来提示语言是否已改变

        //定义委托输出事件
        public event LanguageChangedEvent LanguageChangedHandler;

        private List<LanguageModel> _languageList = null;//语言列表

        private LanguageModel _currentItem = null; //选择的语言项

        /// <summary>
        /// 构造
        /// </summary>
        public SettingService()
        {
        }


        /// <summary>
        /// 语言列表
        /// </summary>
        public IEnumerable<LanguageModel> LanguageList
        {
            // Built once and cached. Enum fields without LanguageAttribute are left out, and Val
            // holds the field's integer value.
            get
            {
                if (_languageList == null)
                {
                    _languageList = new List<LanguageModel>();
                    Type typeField = typeof(LanguageType);
                    Array values = Enum.GetValues(typeField);
                    foreach (var val in values)
                    {
                        object[] attrs = typeField.GetField(val.ToString()).GetCustomAttributes(typeof(LanguageAttribute), false);
                        if (attrs != null && attrs.Length > 0)
                        {
                            LanguageAttribute attr = (LanguageAttribute)attrs[0];
                            _languageList.Add(new LanguageModel()
                            {
                                Val = (int)val,
                                FieldName = val.ToString(),
                                DisplayName = attr.DisplayName,
                                RegionCode = attr.RegionCode
                            });
                        }
                    }
                    // Uses LanguageModel.CompareTo, so the list is ordered by enum field name, not
                    // by display name.
                    _languageList.Sort();
                }
                return _languageList;
            }
        }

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

        /// <summary>
        /// 语言部分代码
        /// </summary>
        public string Language
        {
            get
            {
                return _language;
            }
            set
            {
                _language = value;
                // Takes the part before the first '-', for example "zh" from "zh-CN". LangRdTrans
                // receives both the short and the full code.
                var language = value.Split('-')[0];
                var targetLanguage = LanguageHelper.LangRdTrans(language, value);
                // An unmapped code falls back to en-US, and CurrentItem is looked up by that code
                // so the selection matches.
                if (targetLanguage == null)
                {
                    _language = "en-US";
                    CurrentItem = _language;
                }
                else if (targetLanguage != CurrentItem)
                {
                    _language = targetLanguage;
                }
                // Only dictionaries already merged into the application can be chosen; none is
                // loaded here. If the requested language file is absent, the en-US dictionary is
                // used.
                List<ResourceDictionary> listResources = new List<ResourceDictionary>();
                listResources.AddRange(Application.Current.Resources.MergedDictionaries);
                var requestedCulture = $"pack://application:,,,/VoiceChanger.Setup;component/Lang/{_language}.xaml";
                var existedDictionary = listResources.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
                if (existedDictionary == null)
                {
                    requestedCulture = $"pack://application:,,,/VoiceChanger.Setup;component/Lang/en-US.xaml";
                    existedDictionary = listResources.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
                }
                // Removing and re-adding moves the dictionary to the end of MergedDictionaries. In
                // WPF a later dictionary wins lookups, so its strings take effect.
                Application.Current.Resources.MergedDictionaries.Remove(existedDictionary);
                Application.Current.Resources.MergedDictionaries.Add(existedDictionary);
                // Handlers receive the value as passed in, not the mapped or fallback code in
                // _language.
                LanguageChangedHandler?.Invoke(value);
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// 当前选择的语言项
        /// </summary>
        public object CurrentItem
        {
            get
            {
                // Resolved lazily from Language on first read, and cached after that. It is null
                // if no entry has that region code.
                if (_currentItem == null)
                {
                    _currentItem = LanguageList.FirstOrDefault(item => item.RegionCode.Equals(Language));
                }
                return _currentItem;
            }
            set
            {
                // A string only selects the matching entry by region code. Unlike a LanguageModel,
                // it does not change Language or swap resources.
                if (value is String language)
                {
                    _currentItem = LanguageList.FirstOrDefault(item => item.RegionCode.Equals(language));
                }
                else if (value is LanguageModel model)
                {
                    // Language is set before the model is stored, so the resource swap and
                    // LanguageChangedHandler run first.
                    Language = model.RegionCode;
                    _currentItem = model;
                }
                OnPropertyChanged();
            }
        }
    }

    public class LanguageModel : IComparable<LanguageModel>
    {
        /// <summary>
        /// 这里最主要的就是定义排序规则
        /// </summary>
        /// <param name="compareModel"></param>
        /// <returns></returns>
        public int CompareTo(LanguageModel compareModel)
        {
            // Orders by FieldName for LanguageList.Sort. A null FieldName on either side would
            // throw, which the empty-string default prevents.
            return FieldName.CompareTo(compareModel.FieldName);
        }

        public int Val { get; set; } = -1;

        public string FieldName { get; set; } = string.Empty;

        public string DisplayName { get; set; } = string.Empty;

        public string RegionCode { get; set; } = string.Empty;
    }

    /// <summary>
    /// 语言特性（用于配置界面展示）
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    class LanguageAttribute : Attribute
    {
        public String DisplayName { get; private set; }

        public String RegionCode { get; private set; }

        /// <summary>
        /// A field marked with a bare [Language] gets the defaults "简体中文" and "zh-CN". The captured
        /// fieldName is not stored.
        /// </summary>
        public LanguageAttribute(String displayName = "简体中文", String regionCode = "zh-CN", [CallerMemberName] string fieldName = null)
        {
            this.DisplayName = displayName;

            this.RegionCode = regionCode;
        }
    }
}
