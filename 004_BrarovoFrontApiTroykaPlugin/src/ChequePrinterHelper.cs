/*
 * Hooks cash-cheque printing so that an order with a stored, unprocessed points record gets points
 * awarded through APIPCX, and the returned text is appended after the cheque. Each print builds
 * cheque lines with Methods.GetCheque, splits the order's payments into cash, non-cash and points
 * shares, and calls AuthPoints. Success or error code 1 marks the record processed, so later
 * prints of the same order add nothing.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Cheques;
using Brarovo.Front.Api.Extensions;
using Brarovo.Front.Api.Data.Payments;
using Newtonsoft.Json;

namespace Brarovo.Front.Api.TroykaPlugin
{
    internal class ChequePrinterHelper : IDisposable
    {
        /// <summary>
        /// Token of the printing subscription made in the constructor; disposing it is the only
        /// cleanup this class does.
        /// </summary>
        private readonly IDisposable disposable;

        public ChequePrinterHelper()
        {
            disposable = PluginContext.Notifications.SubscribeOnCashChequePrinting(OnCashRegisterChequePrinted);
            PluginContext.Log.Info("OnCashRegisterChequePrinted зарегистрирован");
        }

        /// <summary>
        /// Called for each cheque print with the order's ID; returns the extra document to print
        /// after the cheque, or null to add nothing.
        /// </summary>
        private CashCheque OnCashRegisterChequePrinted(Guid orderId)
        {

            PluginContext.Log.InfoFormat("Операция начисления бонусов. Заказ {0}", orderId);

            BonusItem bonusItem = StorageManager.Instance.TryGetBonusItemById(orderId);

            IOrder order = PluginContext.Operations.GetOrderById(orderId);
            // Without a stored record, or once that record is processed, nothing is awarded and no
            // extra text is printed.
            if (bonusItem == null || bonusItem.IsProcessed)
                return null;

            PluginContext.Log.InfoFormat("Карта: {0}", bonusItem.Card);

            var itemsCh = Methods.GetCheque(order).ToList();

            PluginContext.Log.InfoFormat("Полная сумма заказа: {0}", order.FullSum);
            PluginContext.Log.InfoFormat("Полная сумма заказа со скидкой: {0}", order.ResultSum);

            PluginContext.Log.Info(JsonConvert.SerializeObject(order));

            try
            {
                // The points share comes from the stored record, not from the payment items.
                decimal cardPayment = 0m, cashPayment = 0m, bonusPayment = bonusItem.Sum;

                foreach (IPaymentItem payment in order.Payments)
                {
                    PluginContext.Log.InfoFormat("Payment item: {0}. Sum: {1}. IsCash:{2}", payment.Type.Name, payment.Sum, payment.Type.Kind == PaymentTypeKind.Cash);
                    if (payment.Type.Kind == PaymentTypeKind.Cash)
                        cashPayment += payment.Sum;
                    else
                        cardPayment += payment.Sum;
                }

                // Takes the points sum out of the non-cash total; for example, non-cash payments
                // of 400 with 100 points give a card share of 300.
                cardPayment -= bonusPayment;

                // Cash given above the bill counts as change and is cut from the cash part, so
                // card, cash and points together equal ResultSum. Example: ResultSum 900, card
                // 300, points 100, cash 1000 gives cash 500.
                if ((cardPayment + cashPayment + bonusPayment) > order.ResultSum)
                    cashPayment = cashPayment - ((cardPayment + cashPayment + bonusPayment) - order.ResultSum);

                PluginContext.Log.InfoFormat("CArd:{0}. Cash:{1}. Bonus:{2}", cardPayment, cashPayment, bonusPayment);

                // Reuses the stored record's Name as the operation ID when present, otherwise a
                // fresh GUID.
                string trackId = String.IsNullOrEmpty(bonusItem.Name) ? Guid.NewGuid().ToString() : bonusItem.Name;
                PluginContext.Log.InfoFormat("Начисление бонусов. Оплачено наличными: {0}, картой: {1}, бонусами: {2}. Айди операции: {3}. Номер заказа: {4})",
                    cashPayment, cardPayment, bonusPayment, trackId, order.Number);

                PluginContext.Log.Info("Состав чека:");

                foreach(var ic in itemsCh)
                {
                    PluginContext.Log.InfoFormat("Артикул: {0}. Количество: {1}. Сумма: {2}", ic.product, ic.quantity, ic.amount);
                }

                // The order number goes as a string and the card comes from the stored record; the
                // fourth sum is always zero.
                var result = APIPCX.AuthPoints(cashPayment, cardPayment, bonusPayment, 0m,
                    trackId, order.Number.ToString(), bonusItem.Card, itemsCh, null, null);
                PluginContext.Log.InfoFormat("Success:{0}. Error code:{1}, error message:{2}. Max points:{3}. Extra:{4}",
                    result.Success, result.ErrorCode, result.ErrorMessage, result.MaxPoints, result.Extra);

                if (result.Success)
                {
                    // Clears the stored receipt and marks the record processed before returning,
                    // so a repeated print of this order stops at the IsProcessed check.
                    StorageManager.Instance.ChangeReceipt(orderId, "");
                    StorageManager.Instance.SetProcessed(orderId, result.TransactionID);

                    PluginContext.Log.Info("Успешно. Начисление бонусов произведено. TID: " + result.TransactionID);
                    PluginContext.Log.Info("Чек:\r\n" + result.Cheque);
                    XElement cheque = Methods.GetPrintDoc(result.Cheque);
                    return new CashCheque { AfterCheque = cheque };
                }
                else
                {
                    PluginContext.Log.InfoFormat("Код ошибки:{0}. Описание:{1}", result.ErrorCode, result.ErrorMessage);
                    // Error code 1 is logged as offline yet handled like success: the record is
                    // marked processed and the returned text is printed, wrapped in a center
                    // element.
                    if (result.ErrorCode == 1)
                    {
                        PluginContext.Log.Info("Оффлайн. TID: " + result.TransactionID);

                        StorageManager.Instance.ChangeReceipt(orderId, "");
                        StorageManager.Instance.SetProcessed(orderId, result.TransactionID);
                        return new CashCheque { AfterCheque = new XElement("center", Methods.GetPrintDoc(result.Cheque)) };
                    }
                    else
                        throw new Exception(String.Format("Error code:{0}. Error message:{1}", result.ErrorCode, result.ErrorMessage));
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the try block, including the error thrown just above, is
                // logged and turns into null, leaving the record unprocessed so a later print
                // tries again.
                PluginContext.Log.ErrorFormat("Невозможно произвести начисление бонусов для заказа {0}: '{1}'", orderId, ex.ToString());
                return null;
            }
        }

        public void Dispose()
        {
            disposable.Dispose();
        }
    }
}
