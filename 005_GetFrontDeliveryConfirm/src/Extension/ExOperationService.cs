/*
 * Extension method that signs the plugin user in by a fixed PIN on any IOperationService. It
 * rejects a null service and logs a hint before rethrowing a failed authentication.
 */
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Exceptions;
using System;

namespace Get.Front.DeliveryConfirm.Extension
{

    public static class ExOperationService
    {
        private const string Pin = "<PLUGIN_USER_PIN>";

        /// <summary>
        /// Метод аутентификации пользовательских кредах.
        /// </summary>
        /// <param name="operationService"></param>
        /// <returns></returns>
        public static ICredentials GetCredentials(this IOperationService operationService)
        {
            if (operationService == null) throw new ArgumentNullException("operationService");

            try
            {
                return operationService.AuthenticateByPin(Pin);
            }
            catch (AuthenticationException)
            {
                // The caller still receives the original exception; the warning only adds context
                // to the log.
                PluginContext.Log.Warn("Cannot authenticate. Check pin for plugin user.");
                throw;
            }
        }
    }
}
