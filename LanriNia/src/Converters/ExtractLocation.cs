/*
 * Builds a section header from a bound name and reads the location from the Label passed as
 * ConverterParameter; ConvertBack does exactly the same. The parameter must be a Label with
 * non-null Text, or the cast or Split throws. A value of "summary" in any letter case becomes a
 * daily-summary title for that location, and any other value comes back upper-cased.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace LanriNia.Converters
{
    public class ExtractLocation : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var param = (Label)parameter;
            var val = (string)value;

            // Takes only the label's first line and removes the "Location -" prefix, so "Location
            // - Depot A\nmore" gives " Depot A", which is trimmed below to "Depot A".
            var getlocation = param.Text.Split('\n')[0].Replace("Location -", "");

            if (val.ToLower() == "summary")
            {
                return "Daily Summary of " + getlocation.Trim();
            }
            else
            {
                return val.ToUpper();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var param = (Label)parameter;
            var val = (string)value;

            var getlocation = param.Text.Split('\n')[0].Replace("Location -", "");

            if (val.ToLower() == "summary")
            {
                return "Daily Summary of " + getlocation.Trim();
            }
            else
            {
                return val.ToUpper();
            }
        }
    }
}
