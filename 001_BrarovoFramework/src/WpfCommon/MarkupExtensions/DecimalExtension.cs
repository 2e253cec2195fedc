/*
 * Supplies a fixed decimal to XAML; the constructor boxes the value once, so ProvideValue returns
 * the same object on every call and ignores the service provider.
 */
using System;
using System.Windows.Markup;

namespace Brarovo.Framework.WpfCommon.MarkupExtensions
{
    /// <summary>
    /// Decimal.
    /// </summary>
    public sealed class DecimalExtension : MarkupExtension
    {
        private object Value { get; set; }

        public DecimalExtension(decimal value)
            : base()
        {
            Value = value;
        }

        public override object ProvideValue(IServiceProvider serviceProvider) { return Value; }
    }
}
