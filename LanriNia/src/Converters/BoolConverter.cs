/*
 * Inverts a bound boolean in both directions, so Convert and ConvertBack behave identically. A
 * null or non-bool value fails the unboxing cast and throws. ProvideValue simply hands back this
 * same converter instance.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace LanriNia.Converters
{
    public class BoolConverter : IValueConverter
    {

        #region IValueConverter implementation
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        #endregion

        public object ProvideValue(System.IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
