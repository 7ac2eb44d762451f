/*
 * Picks a label Style from application resources for a bound boolean: false gives lbl_bold_text
 * and true gives lbl_regular_text. ConvertBack applies the identical mapping, so it also returns a
 * Style. A null or non-bool value fails the unboxing cast.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace LanriNia.Converters
{
    public class StyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = (bool)value;

            if (!val)
            {
                return Application.Current.Resources["lbl_bold_text"];
            }
            else
            {
                return Application.Current.Resources["lbl_regular_text"];
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = (bool)value;

            if (!val)
            {
                return Application.Current.Resources["lbl_bold_text"];
            }
            else
            {
                return Application.Current.Resources["lbl_regular_text"];
            }
        }
    }
}
