/*
 * Internal string constants for a GZip message encoding policy: the encoding name, its XML
 * namespace and prefix.
 */
namespace Brarovo.Framework.WcfCommon.Compression
{
    internal static class GZipMessageEncodingPolicyConstants
    {
        // Fields
        public const string GZipEncodingName = "GZipEncoding";
        public const string GZipEncodingNamespace = "http://schemas.microsoft.com/ws/06/2004/mspolicy/netgzip1";
        public const string GZipEncodingPrefix = "gzip";
    }
}
