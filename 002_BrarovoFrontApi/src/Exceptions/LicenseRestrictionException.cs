/*
 * Declares LicenseRestrictionException, a serializable FrontApiException. Its protected
 * constructor rebuilds an instance from SerializationInfo, and the other two take nothing or a
 * message.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.Front.Api.Exceptions
{
    [Serializable]
    public class LicenseRestrictionException : FrontApiException
    {
        public LicenseRestrictionException() {}
        public LicenseRestrictionException(string message) : base(message) {}
        protected LicenseRestrictionException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
