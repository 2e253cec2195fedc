/*
 * Reads one class of information about a Windows access token into unmanaged memory in two calls.
 * The first GetTokenInformation call passes no buffer and is used only to learn the required byte
 * length. A buffer of that length is then allocated and filled by the second call, and its handle
 * is returned to the caller.
 */
namespace Brarovo.Framework.Windows
{
	using System;
	using System.Runtime.InteropServices;
	using System.Security;

	/// <summary>
	/// Extensions for <see cref="WinApi.SafeTokenHandle"/> class.
	/// </summary>
	public static class SafeTokenHandleExtensions
	{
		/// <summary>
		/// Gets token information about provided <see cref="WinApi.SafeTokenHandle"/>
		/// </summary>
		/// <param name="tokenHandle">Token handle to obtain information about</param>
		/// <param name="tokenInformationClass">Information class required</param>
		/// <exception cref="SecurityException">Error occured while retrieving token information</exception>
		/// <returns>Token information</returns>
		[SecurityCritical]
		public static WinApi.SafeLocalAllocHandle GetTokenInformation(
			this WinApi.SafeTokenHandle tokenHandle,
			WinApi.TokenInformationClass tokenInformationClass)
		{
			// This starting value is replaced through the out parameter of the first call.
			uint tokenInformationLength = (uint) Marshal.SizeOf(typeof(UInt32));
			WinApi.GetTokenInformation(
				tokenHandle,
				tokenInformationClass,
				WinApi.SafeLocalAllocHandle.InvalidHandle,
				0,
				out tokenInformationLength);

			// The size query is expected to fail, and only a bad-length or insufficient-buffer
			// error means the length was reported. An invalid token handle becomes
			// ArgumentException, and any other error becomes SecurityException.
			WinApi.WinError lastWin32Error = (WinApi.WinError) Marshal.GetLastWin32Error();
			if (lastWin32Error != WinApi.WinError.ERROR_BAD_LENGTH
			    && lastWin32Error != WinApi.WinError.ERROR_INSUFFICIENT_BUFFER)
			{
				if (lastWin32Error == WinApi.WinError.ERROR_INVALID_HANDLE)
				{
					throw new ArgumentException(WinApi.GetLastErrorMessage());
				}
				throw new SecurityException(WinApi.GetLastErrorMessage());
			}

			WinApi.SafeLocalAllocHandle safeLocalAllocHandle = new WinApi.SafeLocalAllocHandle(
				Marshal.AllocHGlobal((int) tokenInformationLength));

			if (safeLocalAllocHandle.IsInvalid)
			{
				throw new OutOfMemoryException();
			}

			safeLocalAllocHandle.Initialize((ulong) tokenInformationLength);
			// The second call passes the length reported by the first call, and a failure here
			// raises SecurityException.
			if (!WinApi.GetTokenInformation(
				tokenHandle,
				tokenInformationClass,
				safeLocalAllocHandle,
				tokenInformationLength,
				out tokenInformationLength))
			{
				throw new SecurityException(WinApi.GetLastErrorMessage());
			}

			return safeLocalAllocHandle;
		}
	}
}
