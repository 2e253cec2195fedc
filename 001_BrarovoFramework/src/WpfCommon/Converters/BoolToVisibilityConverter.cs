using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Brarovo.Framework.WpfCommon.Converters
{
    /// <summary>
    ///     Преобразует свойство типа bool в <see cref="Visibility" />
    ///     В качестве параметра можно указать false или true чтобы инвертировать выводимую видмость (true по-умолчанию).
    /// </summary>
    [ValueConversion(typeof (bool), typeof (Visibility))]
    public sealed class BoolToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// False maps to Collapsed, not Hidden. The value must be a bool, so null or any other type
        /// throws on unboxing.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (TrueIsVisible(parameter))
            {
                return (bool) value ? Visibility.Visible : Visibility.Collapsed;
            }
            return (bool) value ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            return TrueIsVisible(parameter) ? (Visibility) value == Visibility.Visible : (Visibility) value != Visibility.Visible;
        }

        /// <summary>
        /// Возвращает true, если значение true должно отображаться как видимое.
        /// </summary>
        private static bool TrueIsVisible(object parameter)
        {
            // Only a null parameter or a true, boxed or written as text in XAML, keeps the normal
            // mapping. Any other parameter inverts it.
            return parameter == null || parameter is bool && (bool) parameter || bool.TrueString.Equals(parameter as string, StringComparison.OrdinalIgnoreCase);
        }
    }
}
