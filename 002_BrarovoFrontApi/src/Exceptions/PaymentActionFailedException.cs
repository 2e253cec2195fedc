/*
 * Declares PaymentActionFailedException, a FrontApiException subtype with parameterless and
 * message constructors plus the protected one used when deserializing.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.Front.Api.Exceptions
{
    [Serializable]
    public class PaymentActionFailedException : FrontApiException
    {
        public PaymentActionFailedException() {}
        public PaymentActionFailedException(string message) : base(message) {}
        protected PaymentActionFailedException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
