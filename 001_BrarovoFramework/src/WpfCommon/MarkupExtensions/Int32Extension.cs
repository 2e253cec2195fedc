/*
 * Supplies a fixed int to XAML; the constructor boxes the value once, so ProvideValue returns the
 * same object on every call and ignores the service provider.
 */
using System;
using System.Windows.Markup;

namespace Brarovo.Framework.WpfCommon.MarkupExtensions
{
    /// <summary>
    /// Int32.
    /// </summary>
    public class Int32Extension : MarkupExtension
    {
        private object Value { get; set; }

        public Int32Extension(int value)
            : base()
        {
            Value = value;
        }

        public override object ProvideValue(IServiceProvider serviceProvider) { return Value; }
    }
}
