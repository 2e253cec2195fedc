using System;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// Точка доступа плагина к хосту.
    /// </summary>
    public static class PluginContext
    {
        private static Action<string> shutdown;

        public static IOperationService Operations { get; private set; }
        public static INotificationService Notifications { get; private set; }
        public static IIntegrationService Integration { get; private set; }
        public static ILog Log { get; private set; }

        /// <summary>
        /// Заполняет контекст; вызывается хостом до создания плагина.
        /// </summary>
        public static void Initialize(IOperationService operations, INotificationService notifications,
            IIntegrationService integration, ILog log, Action<string> shutdownHandler)
        {
            Operations = operations;
            Notifications = notifications;
            Integration = integration;
            Log = log;
            shutdown = shutdownHandler;
        }

        /// <summary>
        /// Просит хост выгрузить плагин.
        /// </summary>
        public static void Shutdown(string reason = null)
        {
            shutdown?.Invoke(reason);
        }
    }
}
