/*
 * Defines EntityModifiedException over FrontApiException with the same three constructors, so an
 * inner exception cannot be attached to it.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.Front.Api.Exceptions
{
    [Serializable]
    public class EntityModifiedException : FrontApiException
    {
        public EntityModifiedException() {}
        public EntityModifiedException(string message) : base(message) {}
        protected EntityModifiedException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
