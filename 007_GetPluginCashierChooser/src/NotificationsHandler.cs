/*
 * Lets the operator pick a cashier for each newly created order and stores the choice on the
 * order. The constructor subscribes to order-creation and screen-change notifications; the screen
 * subscription keeps _screen current, which OnOrderCreated polls until an order edit screen is
 * showing. It then opens the current order for editing, and HandleOrderCreation receives the
 * order, operation service and view manager. That handler skips users already in the list of
 * matching users, shows a chooser when the list is not empty, and writes the selection as order
 * external data. Dispose ends both subscriptions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Screens;
using Brarovo.Front.Api.Extensions;
using Brarovo.Front.Api.UI;

namespace Get.Plugin.CashierChooser
{
    public class NotificationsHandler : IDisposable
    {
        /// <summary>
        /// Written by the ScreenChanged subscription and read by the polling loop in
        /// OnOrderCreated, so it holds whichever screen was reported last.
        /// </summary>
        private IScreen _screen;

        private CompositeDisposable _subscriptions = new CompositeDisposable();

        /// <summary>
        /// Both subscriptions stay active until Dispose is called.
        /// </summary>
        public NotificationsHandler()
        {
            _subscriptions = new CompositeDisposable() {
                PluginContext.Notifications.OrderChanged
                    .Where(e => e.EventType == EntityEventType.Created)
                    .Select(e => e.Entity)
                    .Subscribe(OnOrderCreated),

                PluginContext.Notifications.ScreenChanged
                .Subscribe(s => _screen = s)
            };
        }

        /// <summary>
        /// Runs for each Created event and blocks the calling notification thread while it sleeps
        /// between polls.
        /// </summary>
        public void OnOrderCreated(IOrder order)
        {
            // waiting while order edit screen will be opened
            try
            {
                // The loop gives up when the order edit screen does not appear in time. It relies
                // on the ScreenChanged subscription updating _screen on another thread.
                var polls = 0;
                while (!(_screen is IOrderEditScreen))
                {
                    // The check happens before each sleep, so the wait is about ScreenWaitPolls ×
                    // 500 ms: with 10 polls, ten sleeps run and the eleventh check gives up after
                    // roughly 5 seconds.
                    if (polls++ == CashierSelectionHandler.ScreenWaitPolls)
                    {
                        PluginContext.Log.Warn($"The order editing screen was not opened. Order number {order.Number} [{order.Id}]");
                        return;
                    }
                    System.Threading.Thread.Sleep(500);
                }
                PluginContext.Operations.TryEditCurrentOrder(HandleOrderCreation);
            }
            catch (Exception e)
            {
                // Exceptions are logged rather than rethrown, so one failing order does not end
                // the OrderChanged subscription.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void HandleOrderCreation((IOrder order, IOperationService operationService, IViewManager viewManager) tuple)
        {
            try
            {
                // The current user is compared against this list by Name, so the list is expected
                // to hold user names.
                List<string> matchingUsers = CashierSelectionHandler.GetUsersWithMatchingInsuranceNumber();
                var currentUser = PluginContext.Operations.GetCurrentUser();

                // skip this process if current user has a matching insurance number
                if (matchingUsers.Contains(currentUser.Name))
                {
                    return;
                }

                string cashierName;

                if (matchingUsers.Any())
                {
                    // The returned index points into matchingUsers, and -1 is treated as no
                    // cashier chosen.
                    int cashierIndex = tuple.viewManager.ShowChooserPopup("Выберите кассира для печати", matchingUsers, -1, ButtonWidth.Normal);
                    if (cashierIndex == -1)
                    {
                        PluginContext.Operations.AddErrorMessage($"Кассир не выбран для заказа {tuple.order.Number}", CashierChooserPlugin.PluginName);
                        PluginContext.Log.Error($"Cashier not selected for order {tuple.order.Number} [{tuple.order.Id}]");
                        return;
                    }

                    // The order is fetched again by Id, and that fetched instance is the one the
                    // external data is attached to.
                    var updatedOrder = PluginContext.Operations.GetOrderById(tuple.order.Id);
                    cashierName = matchingUsers[cashierIndex];
                    // The cashier name is stored under the plugin's external data key.
                    tuple.operationService.AddOrderExternalData(
                        CashierChooserPlugin.CashierChooserExternalDataKey,
                        cashierName
                        , false,
                        updatedOrder,
                        tuple.operationService.GetDefaultCredentials()
                    );

                    PluginContext.Log.Info($"Selected cashier: {cashierName}. Order number {updatedOrder.Number} [{updatedOrder.Id}]");
                    PluginContext.Operations.AddNotificationMessage($"Выбран кассир {cashierName}. Заказ {tuple.order.Number}", CashierChooserPlugin.PluginName);
                }
                else
                {
                    PluginContext.Operations.AddErrorMessage($"Не удалось выбрать кассира для печати чека. Проверьте настройки конфигурационного файла.", CashierChooserPlugin.PluginName);
                    PluginContext.Log.Error($"Failed to select a cashier for receipt printing. Please check the configuration settings.");

                    cashierName = tuple.operationService.GetCurrentUser().Name;
                }
            }

            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        /// <summary>
        /// The null-conditional call makes Dispose do nothing if _subscriptions is null.
        /// </summary>
        public void Dispose()
        {
            _subscriptions?.Dispose();
        }
    }
}
