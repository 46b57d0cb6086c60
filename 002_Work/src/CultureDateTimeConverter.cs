/*
 * Binding converter between a value and its text. Convert returns the value's ToString, or an
 * empty string for null. ConvertBack parses text in the current UI culture and gives
 * default(DateTime) when parsing fails.
 */
using System;
using System.Globalization;
using System.Resources;
using Xamarin.Forms;

namespace Work
{
    public class CultureDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return "";
            else
            {
                return string.Format(CultureInfo.CurrentUICulture, value.ToString());
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime time_result;
            // A null value makes TryParse fail, which also ends in default(DateTime).
            if (DateTime.TryParse((string)value, CultureInfo.CurrentUICulture, DateTimeStyles.AssumeLocal, out time_result))
                return time_result;
            else
                return default(DateTime);
        }
    }
}
