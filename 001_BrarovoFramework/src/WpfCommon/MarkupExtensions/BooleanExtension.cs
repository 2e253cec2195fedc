/*
 * Supplies a boolean to XAML; the constructor picks one of two shared boxed instances, so every
 * use hands out one of two objects rather than a fresh box.
 */
using System;
using System.Windows.Markup;

namespace Brarovo.Framework.WpfCommon.MarkupExtensions
{
    /// <summary>
    /// Boolean.
    /// </summary>
    public sealed class BooleanExtension : MarkupExtension
    {
        private static readonly object True = true;

        private static readonly object False = false;

        private readonly object Value;

        public BooleanExtension(bool value)
            : base()
        {
            Value = value ? True : False;
        }

        public override object ProvideValue(IServiceProvider serviceProvider) { return Value; }
    }
}
