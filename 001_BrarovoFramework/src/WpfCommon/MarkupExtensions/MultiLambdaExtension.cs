using System;
using System.Globalization;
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
        /// Evaluates the expression once, at markup load, and yields the result, not a converter.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new MultiLambdaConverter().Convert(Arguments, typeof(object), Expression, CultureInfo.CurrentUICulture);
        }
    }
}
