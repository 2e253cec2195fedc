using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Brarovo.Framework.WpfCommon.Converters;

namespace Brarovo.Framework.WpfCommon.MarkupExtensions
{
    /// <summary>
    /// Лямбда выражение, применимое к объектам или их свойствам (можно указать до четырех).
    /// </summary>
    /// <example>
    /// <Binding Converter="{brarovo:MultiLambda x0, x1.ErrorCode == 0 ? 'ExpectedValueForeground' : 'ErrorValueForeground'}">
    ///		<Binding Path="Value"/>
    ///		<Binding Path="ErrorCode"/>
    /// </Binding>
    /// <MultiBinding Converter="{brarovo:MultiLambda 'x0[0] + x1[0] + x2[0] + x3[0]'}">
    ///     <Binding Path="One"/>
    ///     <Binding Path="Two"/>
    ///     <Binding Path="Three"/>
    ///     <Binding Path="Four"/>
    /// </MultiBinding>
    /// </example>
    public class MultiLambdaExtension : MarkupExtension
    {
        private string Expression { get; set; }

        /// <summary>
        /// Fixed at four slots; only the first can be filled from markup, the rest stay null.
        /// </summary>
        private readonly object[] Arguments = new object[4];

        public MultiLambdaExtension()
        {
        }

        public MultiLambdaExtension(string expression)
        {
            Expression = expression;
        }

        public MultiLambdaExtension(string expression, object x0)
        {
            Expression = expression;
            Arguments[0] = x0;
        }

        /// <summary>
        /// Yields a converter that evaluates the expression over the bound values each time they
        /// change.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new ExpressionConverter(Expression);
        }

        /// <summary>
        /// Evaluates the expression over the values of a multi-binding, or over the one value of a
        /// binding as x0.
        /// </summary>
        private sealed class ExpressionConverter : IMultiValueConverter, IValueConverter
        {
            private readonly string expression;

            public ExpressionConverter(string expression)
            {
                this.expression = expression;
            }

            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                return LambdaConverter.Invoke(expression, values);
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return Convert(new[] { value }, targetType, parameter, culture);
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
