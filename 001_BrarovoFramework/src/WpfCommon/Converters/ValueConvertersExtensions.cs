/*
 * ToBoxedBool returns one of two cached boxed booleans, so turning a bool into an object never
 * allocates a new box.
 */
namespace Brarovo.Framework.WpfCommon.Converters
{
    public static class ValueConvertersExtensions
    {
        private static readonly object TrueValue = true;
        private static readonly object FalseValue = false;

        public static object ToBoxedBool(this bool value) { return value ? TrueValue : FalseValue; }
    }
}
