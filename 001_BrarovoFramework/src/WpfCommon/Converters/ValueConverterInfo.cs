/*
 * Holds a value converter together with the parameter object to hand it; both are plain settable
 * properties with no checks.
 */
using System.Windows.Data;

namespace Brarovo.Framework.WpfCommon.Converters
{
    public sealed class ValueConverterInfo
    {
        public IValueConverter Converter
        {
            get; set;
        }

        public object Parameter
        {
            get; set;
        }
    }
}
