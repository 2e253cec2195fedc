/*
 * Formats a bound number as money text by choosing a set of CurrencyHelper.MoneyToString options
 * from a MoneyDisplayFormat given as the converter parameter; the conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Brarovo.Framework.Common.Currency;

namespace Brarovo.Framework.WpfCommon.Converters
{
    /// <summary>
    /// Преобразователь значений с плавающей точкой в денежные суммы.
    /// </summary>
    [ValueConversion(typeof (decimal), typeof (string))]
    public sealed class DecimalToMoneyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value becomes 0; a value that Convert.ToDecimal cannot handle throws.
            var decimalValue = System.Convert.ToDecimal(value);
            // Only a boxed MoneyDisplayFormat is read; a null parameter, or a plain string from
            // XAML, falls back to SettingsDefined.
            var format = parameter is MoneyDisplayFormat ? (MoneyDisplayFormat) parameter : MoneyDisplayFormat.SettingsDefined;
            switch (format)
            {
                case MoneyDisplayFormat.SettingsDefined:
                    // Arguments left out take MoneyToString's own defaults, so SettingsDefined
                    // passes neither option, and CurrencyRequired, for example, sets only the
                    // currency flag.
                    return CurrencyHelper.MoneyToString(decimalValue);
                case MoneyDisplayFormat.CurrencyRequired:
                    return CurrencyHelper.MoneyToString(decimalValue, showCurrency: true);
                case MoneyDisplayFormat.NumbersOnly:
                    return CurrencyHelper.MoneyToString(decimalValue, showCurrency: false);
                case MoneyDisplayFormat.FractionalPartRequired:
                    return CurrencyHelper.MoneyToString(decimalValue, requireFractionalPart: true);
                case MoneyDisplayFormat.RoundToInteger:
                    return CurrencyHelper.MoneyToString(decimalValue, requireFractionalPart: false);
                case MoneyDisplayFormat.CurrencyAndFractionalPartRequired:
                    return CurrencyHelper.MoneyToString(decimalValue, requireFractionalPart: true, showCurrency: true);
                case MoneyDisplayFormat.CurrencyRequiredRoundToInteger:
                    return CurrencyHelper.MoneyToString(decimalValue, requireFractionalPart: false, showCurrency: true);
                case MoneyDisplayFormat.NumbersOnlyFractionalPartRequired:
                    return CurrencyHelper.MoneyToString(decimalValue, requireFractionalPart: true, showCurrency: false);
                case MoneyDisplayFormat.NumbersOnlyRoundToInteger:
                    return CurrencyHelper.MoneyToString(decimalValue, requireFractionalPart: false, showCurrency: false);
                default:
                    // Reached only by a MoneyDisplayFormat value outside the named cases, such as
                    // an integer cast to the enum.
                    throw new ArgumentOutOfRangeException("parameter", parameter, "Money format value not supported");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
