/*
 * Framework exception type; the protected constructor lets serialization rebuild an instance
 * together with its base Exception state.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.Framework.Common
{
	/// <summary>
	/// Исключение фреймворка.
	/// </summary>
	[Serializable]
	public class BrarovoException : Exception
	{
		public BrarovoException()
		{
		}

		public BrarovoException(string message) : base(message)
		{
		}

		protected BrarovoException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
