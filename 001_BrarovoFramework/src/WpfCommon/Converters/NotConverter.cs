/*
 * Negates a bound bool in both directions, passing DependencyProperty.UnsetValue through
 * untouched.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Brarovo.Framework.WpfCommon.Converters
{
    [ValueConversion(typeof (bool), typeof (bool))]
    public sealed class NotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Equals(value, DependencyProperty.UnsetValue))
            {
                // Any value other than a bool or UnsetValue, including null, makes this unboxing
                // throw.
                return (!(bool) value).ToBoxedBool();
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Equals(value, DependencyProperty.UnsetValue))
            {
                // ConvertBack mirrors Convert, so a two-way binding sees the same negation on the
                // way back.
                return !((bool) value);
            }
            return value;
        }
    }
}
