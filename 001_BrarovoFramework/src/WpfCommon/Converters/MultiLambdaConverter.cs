using System;
using System.Globalization;
using System.Windows.Data;

namespace Brarovo.Framework.WpfCommon.Converters
{
	/// <summary>
	/// Вычисляет выражение-параметр над значениями x0, x1, ... (см. <see cref="LambdaConverter.Invoke"/>).
	/// </summary>
	public sealed class MultiLambdaConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			return LambdaConverter.Invoke((string)parameter, values);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
