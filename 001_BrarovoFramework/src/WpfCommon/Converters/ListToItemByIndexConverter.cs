/*
 * Picks one element out of a bound IList by index, either in a single-value form with the index as
 * the parameter or in a multi-value form that also checks a bound count.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Brarovo.Framework.WpfCommon.Converters
{
    /// <summary>
    /// Преобразователь значений коллекции в элемент по его индексу.
    /// </summary>
    public sealed class ListToItemByIndexConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (Equals(value, DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            // The parameter must be a boxed int; a string from XAML makes this cast throw.
            int index = (int) parameter;
            var list = (IList) value;

            if (list.Count > index)
            {
                return list[index];
            }

            // An index past the end gives UnsetValue, so the binding uses its fallback.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Contains(DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            var list = (IList) values[0];
            var count = (int) values[1];
            // A third bound value, when present, overrides the parameter as the index.
            var index = (int) (values.Length > 2 ? values[2] : parameter);

            // The index must be within both the bound count and the list, which may already be
            // shorter than a count not yet updated.
            if (count > index && list.Count > index)
            {
                // Example: a list of 3 with count 5 and index 4 fails the list check and gives
                // UnsetValue, while index 2 returns the third item.
                return list[index];
            }

            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
