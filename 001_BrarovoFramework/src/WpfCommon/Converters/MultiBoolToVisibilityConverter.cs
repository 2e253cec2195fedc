using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Brarovo.Framework.WpfCommon.Converters
{
    /// <summary>
    /// Converts multiple boolean values into one Visibility value: if all are true, then Visibility.Visible, otherwise Visibility.Hidden.</summary>
    public sealed class MultiBoolToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-bool inputs such as null or unset are ignored rather than hiding the element.
            // With no bools at all the result is Visible. Hidden still reserves layout space.
            var query = values.OfType< bool>().All(b => b);
            return query ? Visibility.Visible : Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
