/*
 * Serves as the API's base exception. It is serializable, with parameterless, message,
 * message-and-inner and protected serialization constructors; the last lets an instance be rebuilt
 * from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// Базовое исключение API фронта.
    /// </summary>
    [Serializable]
    public class FrontApiException : Exception
    {
        public FrontApiException() {}
        public FrontApiException(string message) : base(message) {}
        public FrontApiException(string message, Exception innerException) : base(message, innerException) {}
        protected FrontApiException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
