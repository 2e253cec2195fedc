/*
 * Exception for failures in external device processors, derived from FrontApiException.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Front.Api.V6.Exceptions
{
	[Serializable]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Exception contains many references.")]
	public class ExternalDeviceProcessorException : FrontApiException
	{
		public ExternalDeviceProcessorException() {}

		
		/// <summary>
		/// Builds the message with String.Format, so braces in a literal message must be doubled;
		/// for example "code {0}" with 5 gives "code 5".
		/// </summary>
		public ExternalDeviceProcessorException(string messageFormat, params object[] args) : base(String.Format(messageFormat, args)) {}
		
		
		public ExternalDeviceProcessorException(string message, Exception innerException) : base(message, innerException) {}
		
		
		/// <summary>
		/// Lets the runtime serializer rebuild the exception from SerializationInfo.
		/// </summary>
		private ExternalDeviceProcessorException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
