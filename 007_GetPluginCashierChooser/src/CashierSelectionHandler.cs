/*
 * Asks each front user, on their first new order of a session, which configured cashier should
 * appear on receipts, and remembers the answer in a static map keyed by user name. Order-created
 * notifications run OnOrderCreated, which waits for the order edit screen and then opens the order
 * for editing with HandleOrderCreation as the callback. That callback shows the chooser and writes
 * the map. The screen subscription keeps _screen current for that wait, and the session-closing
 * subscription empties the map, so users are asked again next session; the cheque processor reads
 * the map when printing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.UI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Brarovo.Front.Api.Data.Screens;
using static Get.Plugin.CashierChooser.Properties.Settings;

namespace Get.Plugin.CashierChooser
{
    public class CashierSelectionHandler : IDisposable
    {
        /// <summary>
        /// The key is the logged-in user's name and the value is the chosen cashier's name; when
        /// the key is absent, receipts use the user's own name.
        /// </summary>
        public static Dictionary<string, string> SelectedCashiersByUser = new Dictionary<string, string>();

        /// <summary>
        /// How many 500 ms polls wait for the order edit screen (10 s) before the order is left.
        /// </summary>
        internal const int ScreenWaitPolls = 20;

        /// <summary>
        /// Last screen reported by ScreenChanged; it stays null until the first notification
        /// arrives.
        /// </summary>
        private IScreen _screen = null;
        private CompositeDisposable _subscriptions = new CompositeDisposable();
        private bool _fullLogging = Properties.Settings.Default.FullLogging;

        public CashierSelectionHandler()
        {
            // Replaces the collection made by the field initializer, so Dispose releases exactly
            // these three subscriptions.
            _subscriptions = new CompositeDisposable
            {
                PluginContext.Notifications.OrderChanged
                    .Where(e => e.EventType == EntityEventType.Created)
                    .Select(e => e.Entity)
                    .Subscribe(OnOrderCreated),
                PluginContext.Notifications.ScreenChanged
                    .Subscribe(s => _screen = s),
                PluginContext.Notifications.CafeSessionClosing
                    .Subscribe(x => SelectedCashiersByUser.Clear())
            };
        }

        public void OnOrderCreated(IOrder order)
        {
            try
            {
                var currentUser = PluginContext.Operations.GetCurrentUser().Name;

                // A user with a stored choice is not asked again until the map is cleared at
                // session close.
                if (SelectedCashiersByUser.TryGetValue(currentUser, out var selectedCashier))
                {
                    PluginContext.Log.Info(
                        $"Previously selected cashier: {selectedCashier} for user {currentUser}. Order number {order.Number} [{order.Id}]");
                    return;
                }

                // Polls every 500 ms until the screen notification reports the order edit screen,
                // because TryEditCurrentOrder needs that screen open. It blocks the notification
                // thread, so an order whose edit screen is not reached in time is left unasked.
                var polls = 0;
                while (!(_screen is IOrderEditScreen))
                {
                    // Trace: the check sees 0 through 19 and sleeps each time, so the 21st check
                    // sees 20 and gives up after 20 sleeps, which is 10 s.
                    if (polls++ == ScreenWaitPolls)
                    {
                        PluginContext.Log.Warn($"The order editing screen was not opened. Order number {order.Number} [{order.Id}]");
                        return;
                    }

                    if (_fullLogging)
                    {
                        PluginContext.Log.Warn($"Awaiting transition to the order editing screen. Current screen: \"{_screen?.GetType()?.Name}\"");
                    }

                    System.Threading.Thread.Sleep(500);
                }

                PluginContext.Operations.TryEditCurrentOrder(HandleOrderCreation);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }
        }

        public static List<string> GetUsersWithMatchingInsuranceNumber()
        {
            var settings = Properties.Settings.Default;

            var users = PluginContext.Operations.GetUsers()
                .Where(i => !string.IsNullOrEmpty(i.InsuranceNumber))
                .ToList();

            var cashierSetting = settings.Cashier;

            // StringCollection.Contains compares whole strings exactly, so a configured number
            // must match the user's InsuranceNumber character for character; names come back in
            // the order GetUsers returns them.
            var staffNames = users
                .Where(a => cashierSetting.Contains(a.InsuranceNumber))
                .Select(i => i.Name)
                .ToList();

            return staffNames;
        }

        private void HandleOrderCreation((IOrder order, IOperationService operations, IViewManager viewManager) tuple)
        {
            try
            {
                var cashierList = GetUsersWithMatchingInsuranceNumber();
                var currentUser = PluginContext.Operations.GetCurrentUser();

                // A user who is a configured cashier gets no popup and no map entry, so their
                // receipts carry their own name.
                if (cashierList.Contains(currentUser.Name))
                {
                    if (_fullLogging)
                    {
                        PluginContext.Log.Warn($"Current user: {currentUser.Name}. The selection window will not be displayed.");
                    }

                    return;
                }

                string selectedCashier;

                if (cashierList.Any())
                {
                    // Passing -1 as the initial index preselects nothing. A returned -1 means the
                    // popup closed without a choice, which stores nothing, so the next new order
                    // asks again.
                    var selectedIndex = tuple.viewManager.ShowChooserPopup(
                        "Выберите кассира для печати", cashierList, -1, ButtonWidth.Double);

                    if (selectedIndex == -1)
                    {
                        PluginContext.Operations.AddErrorMessage($"Кассир не выбран для заказа {tuple.order.Number}", CashierChooserPlugin.PluginName);
                        PluginContext.Log.Error($"Cashier not selected for order {tuple.order.Number} [{tuple.order.Id}]");
                        return;
                    }

                    var order = PluginContext.Operations.GetOrderById(tuple.order.Id);
                    selectedCashier = cashierList[selectedIndex];
                    // Add throws if this user already has an entry; the catch below then logs it
                    // and the earlier choice stays.
                    SelectedCashiersByUser.Add(currentUser.Name, selectedCashier);
                    PluginContext.Log.Info(
                        $"Selected cashier: {selectedCashier} for user {currentUser.Name}. Order number {order.Number} [{order.Id}]");
                    PluginContext.Operations.AddNotificationMessage($"Выбран кассир {selectedCashier}. Заказ {tuple.order.Number}", CashierChooserPlugin.PluginName);
                }
                else
                {
                    // No configured cashier matches any user, so nothing is stored and receipts
                    // keep the current user's name.
                    PluginContext.Operations.AddErrorMessage("Не удалось выбрать кассира для печати чека. Проверьте настройки конфигурационного файла.", CashierChooserPlugin.PluginName);
                    PluginContext.Log.Error($"Failed to select a cashier for receipt printing. Please check the configuration settings.");
                    selectedCashier = tuple.operations.GetCurrentUser().Name;
                }
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }
        }

        public void Dispose()
        {
            _subscriptions?.Dispose();
        }
    }
}
