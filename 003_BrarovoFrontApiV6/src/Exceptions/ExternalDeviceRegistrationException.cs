/*
 * Exception type derived from FrontApiException with the same constructor set as the processor
 * exception, so catch blocks can tell the two apart.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Front.Api.V6.Exceptions
{
	[Serializable]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Exception contains many references.")]
	public class ExternalDeviceRegistrationException : FrontApiException
	{
		public ExternalDeviceRegistrationException() {}
		
		
		/// <summary>
		/// Even with no args String.Format still runs, so a message holding a lone brace throws
		/// FormatException instead of building this exception.
		/// </summary>
		public ExternalDeviceRegistrationException(string messageFormat, params object[] args) : base(String.Format(messageFormat, args)) {}
		

		/// <summary>
		/// Keeps the original exception as InnerException.
		/// </summary>
		public ExternalDeviceRegistrationException(string message, Exception innerException) : base(message, innerException) {}
		
		
		private ExternalDeviceRegistrationException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
