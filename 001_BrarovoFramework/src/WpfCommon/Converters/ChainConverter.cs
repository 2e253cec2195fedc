/*
 * Runs a bound value through a list of converters given as the ConverterParameter, with each
 * step's output becoming the next step's input.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Brarovo.Framework.WpfCommon.Converters
{
    /// <summary>
    /// Преобразователь значений для биндинга с цепочкой конвертаторов.
    /// </summary>
    /// <remarks>
    /// Конвертеры должны быть одностороннего действия.
    /// </remarks>
    public sealed class ChainConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With converters A then B this returns B(A(value)); an empty list returns the value
            // unchanged. Each step receives object as its target type.
            return ((IEnumerable) parameter).Cast<ValueConverterInfo>().Aggregate(value,
                                                                (current, converterInfo) => converterInfo.Converter.Convert(current, typeof (object), converterInfo.Parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Runs in reverse order: A.ConvertBack(B.ConvertBack(value)).
            return ((IEnumerable) parameter).Cast<ValueConverterInfo>().Reverse().Aggregate(value,
                                                                          (current, converterInfo) => converterInfo.Converter.ConvertBack(current, typeof (object), converterInfo.Parameter, culture));
        }
    }
}
