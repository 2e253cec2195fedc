/*
 * Starts the plugin. It first checks that the Cashier setting lists at least one insurance number
 * and that some front user carries one of those numbers. It then keeps an order handler that asks
 * which cashier to use and registers a cheque processor that prints that cashier's name. Any
 * failed check throws inside the constructor, and the catch turns it into a log entry, an error
 * message and a plugin shutdown. Both registrations live in one static collection that Dispose
 * releases.
 */
using System;
using System.Linq;

using Brarovo.Front.Api;
using Brarovo.Front.Api.Attributes;
using System.Reactive.Disposables;

namespace Get.Plugin.CashierChooser
{
    [PluginLicenseModuleId(21016318)]
    public class CashierChooserPlugin : IFrontPlugin
    {
        public const string PluginName = "CashierChooser";
        public const string CashierChooserExternalDataKey = "CashierChooserInfo";

        /// <summary>
        /// Static, so every instance of the plugin class shares it; it holds the order handler and
        /// the cheque processor registration.
        /// </summary>
        private static readonly CompositeDisposable _subscriptions = new CompositeDisposable();

        public CashierChooserPlugin()
        {
            try
            {
                if (Properties.Settings.Default.Cashier == null || Properties.Settings.Default.Cashier.Count == 0)
                {
                    PluginContext.Operations.AddErrorMessage("Неверные настройки конфигурационного файла", PluginName, null);
                    throw new Exception("Incorrect configuration file settings");
                }

                // The handler runs this same lookup later, so an empty result here means no popup
                // could ever offer a cashier.
                if (!CashierSelectionHandler.GetUsersWithMatchingInsuranceNumber().Any())
                {
                    PluginContext.Operations.AddErrorMessage("Не удалось найти кассира для печати чека. Проверьте настройки конфигурационного файла.", PluginName, null);
                    throw new Exception("Failed to select a cashier for receipt printing. Please check the configuration settings.");
                }

                _subscriptions.Add(new CashierSelectionHandler());
                _subscriptions.Add(PluginContext.Operations.RegisterChequeTaskProcessor(new ChequeTaskProcessor()));
                PluginContext.Operations.AddNotificationMessage("Плагин успешно запущен!", PluginName, null);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
                PluginContext.Operations.AddErrorMessage("Не удалось запустить плагин CashierChooser, обратитесь в техническую поддержку.", PluginName, null);
                PluginContext.Shutdown(null);
            }
        }

        public void Dispose()
        {
            _subscriptions?.Dispose();
        }
    }
}
