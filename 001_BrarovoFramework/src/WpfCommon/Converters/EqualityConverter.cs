/*
 * Multi-binding converter that reports whether all bound values are equal.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Brarovo.Framework.WpfCommon.Converters
{
    /// <summary>
    /// Возвращает равенство значений свойств, для которых выставлен биндинг.
    /// </summary>
    public sealed class EqualityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values leave nothing to compare, so the call throws.
            if (values.Length <= 1)
            {
                throw new Exception("Not enough values. Must be 2 or more.");
            }

            // If any source has not produced a value yet, the result stays unset rather than
            // false.
            if (values.Any(value => Equals(value, DependencyProperty.UnsetValue)))
            {
                return DependencyProperty.UnsetValue;
            }

            // Each value is compared with the first using object.Equals, so boxed 1, 1, 1 give
            // true, while 1 and 1L give false.
            return values.Skip(1).All(value => Equals(value, values[0])).ToBoxedBool();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
