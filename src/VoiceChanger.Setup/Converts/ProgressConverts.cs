/*
 * Formats a double progress value as a localized caption followed by the percentage with one
 * decimal, for example 5.2 as "(5.2%)" and 42.57 as "(42.6%)".
 */
using System;
using System.Globalization;
using System.Windows.Data;
using VoiceChanger.Setup.Help;

namespace VoiceChanger.Setup.Converts
{
    public class ProgressConverts : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed double is formatted. An int or a null gives an empty string. Formatting
            // uses the current thread culture, not the culture argument.
            if(value is double progress)
            {
                if (progress < 10)
                {
                    return $"{LanguageHelper.GetValue("Title_trip10")}({progress:0.0}%)";
                }
                else
                {
                    return $"{LanguageHelper.GetValue("Title_trip10")}({progress:00.0}%)";
                }
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// One-way converter. A two-way binding that writes back would throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
