/*
 * Plugin entry point that registers a TroikaPaymentProcessor, starts APIPCX, and wires up points
 * award on cheque printing, refunds on order deletion and a balance button. Every registration is
 * pushed on one stack, and Dispose pops it, undoing them in reverse order. If payment registration
 * fails, the plugin shuts down and nothing else is set up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Attributes;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.UI;
using Brarovo.Front.Api.Data.Cheques;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Extensions;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Payments;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Brarovo.Front.Api.TroykaPlugin
{
    [PluginLicenseModuleId(21021618)]
    public class TroykaPlugin : IFrontPlugin, IDisposable
    {
        /// <summary>
        /// Подписки.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        /// <summary>
        /// Деструктор.
        /// </summary>
        public void Dispose()
        {
            // Pops in reverse push order, so the order watcher subscription goes first and the
            // payment registration last.
            while (subscriptions.Count > 0)
            {
                subscriptions.Pop().Dispose();
            }
        }
        public TroykaPlugin()
        {
            subscriptions = new Stack<IDisposable>();

            // Created before registration so its key and name are available for the failure log.
            TroikaPaymentProcessor troikaPaymentProcessor = new TroikaPaymentProcessor();

            PluginContext.Log.Info("TroykaPlugin Payment Type Initialization started.");

            try
            {
                // The registration token sits at the bottom of the stack and is disposed last.
                subscriptions.Push(PluginContext.Operations.RegisterPaymentSystem(troikaPaymentProcessor, false));
            }
            catch (LicenseRestrictionException ex)
            {
                // License limits or a failed registration shut the plugin down and return early,
                // so APIPCX is not started and no other hook is added.
                PluginContext.Log.Warn(ex.Message);
                PluginContext.Shutdown("Not inited");
                return;
            }
            catch (PaymentSystemRegistrationException ex)
            {
                PluginContext.Log.WarnFormat(
                    "Payment system '{0}': '{1}' wasn't registered. Reason: {2}",
                    troikaPaymentProcessor.PaymentSystemKey,
                    troikaPaymentProcessor.PaymentSystemName,
                    ex.Message);
                PluginContext.Shutdown("Not inited");
                return;
            }

            // APIPCX starts only after registration succeeds; the processor is pushed next so its
            // Dispose runs on teardown.
            APIPCX.Start();
            subscriptions.Push(troikaPaymentProcessor);

            subscriptions.Push(new ChequePrinterHelper());

            // Adds a host button whose handler reads a card and shows its balance.
            subscriptions.Push(PluginContext.Integration.AddButton("Тройка город - Показать баланс", (v, rp) => ShowBalance(v, rp)));

            OrderWatcher orderWatcher = new OrderWatcher();
            // The handler is attached before subscribing, so no deletion reported by the
            // subscription goes unhandled.
            orderWatcher.OnOrderDeleted += OrderWatcher_OnOrderDeleted;
            subscriptions.Push(PluginContext.Notifications.OrderChanged.Subscribe(orderWatcher));
        }

        /// <summary>
        /// Reverses a points award when an order is deleted. With no record, nothing happens; an
        /// unprocessed record is removed without an APIPCX call; a processed record triggers
        /// RefundPoints with the stored card and transaction ID.
        /// </summary>
        private void OrderWatcher_OnOrderDeleted(object sender, IOrder order)
        {
            try
            {

                PluginContext.Log.InfoFormat("Return order: {0}", order.Id);
                BonusItem bonusItem = StorageManager.Instance.TryGetBonusItemById(order.Id);

                if (bonusItem == null)
                    return;

                if (!bonusItem.IsProcessed)
                {
                    StorageManager.Instance.RemoveBonusItem(order.Id);
                    return;
                }

                PluginContext.Log.Info("Возврат начисления бонусов");
                var payments = order.Payments;
                decimal cardPayment = 0m, cashPayment = 0m, bonusPayment = bonusItem.Sum;

                foreach (IPaymentItem payment in payments)
                {
                    PluginContext.Log.InfoFormat("Payment item: {0}. Sum: {1}. IsCash:{2}", payment.Type.Name, payment.Sum, payment.Type.Kind == PaymentTypeKind.Cash);
                    if (payment.Type.Kind == PaymentTypeKind.Cash)
                        cashPayment += payment.Sum;
                    else
                        cardPayment += payment.Sum;
                }

                // Takes the points sum out of the non-cash total, and cash is summed in full.
                cardPayment -= bonusPayment;

                PluginContext.Log.InfoFormat("CArd:{0}. Cash:{1}. Bonus:{2}", cardPayment, cashPayment, bonusPayment);

                var itemsCh = Methods.GetCheque(order).ToList();

                PluginContext.Log.InfoFormat(
                    "ReturnPoints('{0}','{1}','{2}','{3}',{4},{5}, {6}, {7})",
                    cashPayment, cardPayment, bonusPayment, 0, bonusItem.TransactionId, order.Number, bonusItem.Card, bonusItem.Name);
                PluginContext.Log.InfoFormat("Айди транзакции возврата списания бонусов: " + bonusItem.Name);

                // Operation ID is the stored Name, or a new GUID when it is empty.
                string trackId = String.IsNullOrEmpty(bonusItem.Name) ? Guid.NewGuid().ToString() : bonusItem.Name;

                var result = APIPCX.RefundPoints(cashPayment, cardPayment, bonusPayment, 0m,
                    trackId, order.Number.ToString(), bonusItem.Card, bonusItem.TransactionId, itemsCh);

                // On success or error code 1, the returned text is shown as a notification and the
                // record is removed; on any other code the record stays.
                if (result.Success)
                {
                    PluginContext.Log.Info(result.Cheque);
                    PluginContext.Operations.AddNotificationMessage(result.Cheque, "Тройка город");
                    StorageManager.Instance.RemoveBonusItem(order.Id);
                }
                else
                {
                    PluginContext.Log.InfoFormat("Код ошибки:{0}. Описание:{1}", result.ErrorCode, result.ErrorMessage);
                    if (result.ErrorCode == 1)
                    {
                        PluginContext.Operations.AddNotificationMessage(result.Cheque, "Тройка город");
                        StorageManager.Instance.RemoveBonusItem(order.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failing refund does not escape into
                // the watcher's OnNext.
                PluginContext.Log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Button handler: reads a card, queries its balance, shows a summary and prints the full
        /// text on the given receipt printer.
        /// </summary>
        private void ShowBalance(IViewManager vm, IReceiptPrinter rp)
        {
            string trackId = Guid.NewGuid().ToString();
            string card = null;
            try
            {
                // A failed card read shows the exception's message and stops before any APIPCX
                // call.
                card = TroikaPaymentProcessor.ReadCard(vm);
            }
            catch (PaymentActionFailedException ex)
            {
                PluginContext.Operations.AddErrorMessage(ex.Message, "Тройка город");
                return;
            }

            // A fresh GUID is the operation ID for each balance query.
            var result = APIPCX.GetBalance("1", trackId, card, null);
            PluginContext.Log.InfoFormat("Success:{0}. Error code:{1}, error message:{2}. Max points:{3}. MinPoints: {4} Extra:{5}\r\nCheque\r\n{6}",
                result.Success, result.ErrorCode, result.ErrorMessage, result.MaxPoints, result.MinPoints, result.Extra, result.Cheque);

            if (result.Success)
            {
                var chequeParts = result.Cheque.Split('\n');
                if (chequeParts.Length >= 6)
                    PluginContext.Operations.AddNotificationMessage(String.Format("{0}\r\n{1} {2} {3}\r\n{4}",
                        chequeParts[1], chequeParts[3], chequeParts[4], chequeParts[5], result.Active ? "Карта активна" : "Карта ограничена"), "Тройка город");
                else
                    PluginContext.Operations.AddNotificationMessage(result.Cheque, "Тройка город");
                PluginContext.Log.Info(result.Cheque);
                var doc = Methods.GetPrintDoc(result.Cheque);
                ReceiptSlip slip = new ReceiptSlip()
                {
                    Doc = doc
                };
                // The whole text is printed as one slip, one left element per line.
                rp.Print(slip);
            }
            else
                PluginContext.Operations.AddErrorMessage(String.Format("Error code:{0}. Error message:{1}", result.ErrorCode, result.ErrorMessage), "Тройка город");
        }
    }
}
