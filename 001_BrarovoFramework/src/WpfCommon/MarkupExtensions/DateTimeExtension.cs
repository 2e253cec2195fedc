/*
 * Supplies a fixed DateTime to XAML; the constructor boxes the value once, so ProvideValue returns
 * the same object on every call and ignores the service provider.
 */
using System;
using System.Windows.Markup;

namespace Brarovo.Framework.WpfCommon.MarkupExtensions
{
    /// <summary>
    /// DateTime.
    /// </summary>
    public class DateTimeExtension : MarkupExtension
    {
        private object Value { get; set; }

        public DateTimeExtension(DateTime value)
            : base()
        {
            Value = value;
        }

        public override object ProvideValue(IServiceProvider serviceProvider) { return Value; }
    }
}
