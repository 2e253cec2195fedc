/*
 * Builds DbiException messages from a BDE result code, preferring the detailed error info BDE
 * holds for the last error and falling back to the generic text for that code; the message-only
 * constructor stores Result as 0.
 */
using System;

namespace Brarovo.Framework.Common.DataAccess.BDE
{
	public class DbiException : Exception
	{
		private readonly ushort result;

		public DbiException(string message)
			: base(message)
		{
			result = 0;
		}

		public DbiException(ushort result)
			: base(GetErrorMessage(result))
		{
			this.result = result;
		}

		public DbiException(string message, ushort result)
			: base(GetErrorMessage(message, result))
		{
			this.result = result;
		}

		public ushort Result
		{
			get { return result; }
		}

		public static string GetErrorMessage(ushort result)
		{
			return GetErrorMessage(null, result);
		}

		public static string GetErrorMessage(string message, ushort result)
		{
			string lowLevelMessage = null;
			try
			{
				Dbi.ErrInfo errinfo;
				Dbi.GetErrorInfo(true, out errinfo);
				// The detailed info is used only when it matches this result; its code text and
				// non-empty contexts are joined without separators.
				if (errinfo.iError == result)
				{
					lowLevelMessage = errinfo.szErrCode;
					if (errinfo.szContext1.Length > 0) lowLevelMessage += errinfo.szContext1;
					if (errinfo.szContext2.Length > 0) lowLevelMessage += errinfo.szContext2;
					if (errinfo.szContext3.Length > 0) lowLevelMessage += errinfo.szContext3;
					if (errinfo.szContext4.Length > 0) lowLevelMessage += errinfo.szContext4;
				}
			}
			catch (Exception)
			{
				// если не сработало - тихо игнорируем
				lowLevelMessage = null;
			}

			// Reached when the info call threw, described another error or gave empty text; errors
			// here are not caught.
			if (String.IsNullOrEmpty(lowLevelMessage))
			{
				Dbi.ErrorString errorString;
				Dbi.GetErrorString(result, out errorString);
				lowLevelMessage = errorString.pszError;
			}

			// Category is the high byte and Code the low byte: message "Open" with result 513
			// gives "Open[513]", Category 2, Code 1.
			return (message ?? "") + "[" + result + "]" +
				"\n\tCategory: " + (result >> 8) +
				"\n\tCode:     " + (result & 0xFF) +
				"\n\tMessage:  " + lowLevelMessage;
		}
	}
}
