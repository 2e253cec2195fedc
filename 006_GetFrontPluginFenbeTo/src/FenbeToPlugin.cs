/*
 * Plugin entry point. The constructor subscribes kitchen order changes and cash cheque printing to
 * the Observers handlers. It then stores the host department and terminal group ids in static
 * fields, which Mapper copies into every request. It shows a start message or an error message
 * depending on whether QrUrl is set, and Dispose releases the subscriptions.
 */
namespace Get.Front.Plugin.FenbeTo
{
    using System;
    using System.Collections.Generic;

    using Brarovo.Front.Api;
    using Brarovo.Front.Api.Attributes;
    using Brarovo.Front.Api.Data.Cheques;
    using Brarovo.Front.Api.Data.Kitchen;

    using Get.Front.Plugin.FenbeTo.Properties;

    [PluginLicenseModuleId(21016318)]
    public class FenbeToPlugin : IFrontPlugin
    {
        /// <summary>
        /// Static so that the static Mapper can read them; each constructor call sets them again,
        /// so a later plugin instance overwrites the values.
        /// </summary>
        public static Guid GroupId;
        public static Guid DepartmentId;
        public static Dictionary<Guid, string> OrderToCard = new Dictionary<Guid, string>();

        // Стек полписок, позволяет отписаться от всего разом.
        private readonly Stack<IDisposable> subs = new Stack<IDisposable>();

        // Конструктор плагина.
        public FenbeToPlugin()
        {
            subs.Push(PluginContext.Notifications.KitchenOrderChanged.Subscribe(Observers.OnOrderChanged));
            subs.Push(PluginContext.Notifications.SubscribeOnCashChequePrinting(Observers.OnBillChequePrinting));

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            var terminalGroup = PluginContext.Operations.GetHostTerminalsGroup();

            DepartmentId = restaurant.DepartmentId;
            PluginContext.Log.Info($"DepartmentId: {DepartmentId}");

            GroupId = terminalGroup.Id;
            PluginContext.Log.Info($"GroupId: {GroupId}");

            // Only a null QrUrl triggers the error message; an empty string still counts as set.
            if (Config.Default.QrUrl != null)
            {
                PluginContext.Operations.AddNotificationMessage($"Get.Front.Plugin.FenbeTo: Плагин успешно запущен!", Consts.Sender);
            }
            else
            {
                PluginContext.Operations.AddErrorMessage($"Get.Front.Plugin.FenbeTo: Проверьте правильность URL в конфигурационном файле", Consts.Sender);
            }
        }

        public void Dispose()
        {
            try
            {
                // Отписываем наши подписки.
                foreach (var sub in subs)
                {
                    sub?.Dispose();
                }
                // Запись в логе диспетчера плагинов.
                PluginContext.Log.Info("Disposed successfully!");
            }
            catch (Exception ex)
            {
                // Запись в логе диспетчера плагинов.
                PluginContext.Log.Error($"Plugin disposing error \n{ex}");
            }
        }
    }
}
