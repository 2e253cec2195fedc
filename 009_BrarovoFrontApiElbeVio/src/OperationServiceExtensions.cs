/*
 * Authenticates as the plugin user with the PIN from settings, read once when the class is first
 * used; a failed login is logged as a warning and rethrown.
 */
using System;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Exceptions;

namespace Brarovo.Front.Api.ElbeVio
{
	internal static class OperationServiceExtensions
	{
		private static string Pin = Properties.Settings.Default.PinCode;
		
		public static ICredentials GetCredentials(this IOperationService operationService)
		{
			if (operationService == null) { throw new ArgumentNullException(nameof(operationService)); }
			try
			{
				return operationService.AuthenticateByPin(Pin);
			}
			catch (AuthenticationException)
			{
				PluginContext.Log.Warn("Cannot authenticate. Check pin for plugin user.");
				throw;
			}
		}
	}
}
