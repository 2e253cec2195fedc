/*
 * Declares a serializable FrontApiException subtype with parameterless, message and serialization
 * constructors, but none taking an inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.Front.Api.Exceptions
{
    [Serializable]
    public class AuthenticationException : FrontApiException
    {
        public AuthenticationException() {}
        public AuthenticationException(string message) : base(message) {}
        protected AuthenticationException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
