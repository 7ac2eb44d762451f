/*
 * Converts a bound DateTime to local time and formats it as day, abbreviated month, year and a
 * 12-hour clock with an AM/PM marker. The culture argument is not passed on, so names and markers
 * follow the current thread culture. ConvertBack formats the same way.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace LanriNia.Converters
{
    public class TimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = (DateTime)value;

            return val.ToLocalTime().ToString("dd MMM yyyy hh:mm tt");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = (DateTime)value;

            return val.ToLocalTime().ToString("dd MMM yyyy hh:mm tt");
        }
    }
}
