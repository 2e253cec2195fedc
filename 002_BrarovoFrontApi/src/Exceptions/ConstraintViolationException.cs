/*
 * Derives ConstraintViolationException from FrontApiException, offering parameterless, message and
 * protected serialization constructors; no inner-exception overload exists.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.Front.Api.Exceptions
{
    [Serializable]
    public class ConstraintViolationException : FrontApiException
    {
        public ConstraintViolationException() {}
        public ConstraintViolationException(string message) : base(message) {}
        protected ConstraintViolationException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
