/*
 * Declares PaymentSystemRegistrationException as a serializable FrontApiException; it accepts no
 * inner exception, only nothing, a message, or serialized state.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.Front.Api.Exceptions
{
    [Serializable]
    public class PaymentSystemRegistrationException : FrontApiException
    {
        public PaymentSystemRegistrationException() {}
        public PaymentSystemRegistrationException(string message) : base(message) {}
        protected PaymentSystemRegistrationException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
