/*
 * Adds the Troika loyalty card to the POS as an external payment that spends bonus points through
 * APIPCX. CollectData reads the card, saves or resets its BonusItem row and stores PSXData (card,
 * receipt, cheque, point bounds) as rollback data. OnPaymentAdded lets the cashier spend the
 * maximum or turn the payment into a 1-sum earning marker carrying the extra-charge discount. Pay
 * sends the spend, with an SMS code when required, then replaces the rollback data with the
 * transaction ID. ReturnPayment uses that ID for the refund, and IsEarning makes both skip earning
 * orders.
 */
using System;
using System.Linq;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Extensions;
using Brarovo.Front.Api.UI;
using winpcxLib;
using Brarovo.Front.Api.Data.Cheques;
using Brarovo.Front.Api.Data.View;
using Brarovo.Front.Api.TroykaPlugin.Properties;
using System.Collections.Generic;

namespace Brarovo.Front.Api.TroykaPlugin
{
	public sealed class TroikaPaymentProcessor : MarshalByRefObject, IExternalPaymentProcessor, IDisposable
	{
        private const string paymentSystemKey = "Troika";

        private const string paymentSystemName = "Troika";

		/// <summary>
		/// Returning null gives the remoting lease no expiry, so the object stays reachable across
		/// the app-domain boundary for as long as the domain lives.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

        public string PaymentSystemKey
        {
            get
            {
                return paymentSystemKey;
            }
        }

        public string PaymentSystemName
        {
            get
            {
                return paymentSystemName;
            }
        }
        
        /// <summary>
        /// Each call makes a new receipt GUID and resets any stored sum for the order to 0, so a
        /// re-read card starts from a clean record.
        /// </summary>
        public void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            try
            {
                IOrder order = PluginContext.Operations.GetOrderById(orderId);
                if (order == null)
                    throw new Exception("Не найден заказ");
                string receipt = Guid.NewGuid().ToString();
                string card = ReadCard(viewManager);
                PluginContext.Log.Info("Запоминаем карту для начисления бонусов");
                if (StorageManager.Instance.TryGetBonusItemById(orderId) == null)
                {
                    StorageManager.Instance.AddBonusItem(orderId, card, receipt, 0);
                }
                else
                    StorageManager.Instance.ChangeSum(orderId,0);
                // The balance request carries the order number as the cheque, the fresh receipt,
                // the card and the order lines built by Methods.GetCheque.
                PCXResult result = APIPCX.GetBalance(order.Number.ToString(), receipt, card, Methods.GetCheque(order).ToList());
                PluginContext.Log.InfoFormat("Success:{0}. Error code:{1}, error message:{2}. Max points:{3}. MinPoints: {4} Extra:{5}\r\nCheque", result.Success, result.ErrorCode, result.ErrorMessage, result.MaxPoints, result.MinPoints, result.Extra, result.Cheque);
                if (result.Success)
                {
                    PluginContext.Operations.AddNotificationMessage(String.Format("Карта: {0}. Доступно для списания: {1}", card, result.MaxPoints), PaymentSystemKey);
                    // Even a successful response with error code -1 is rejected, after the
                    // available points have already been shown to the cashier.
                    if (result.ErrorCode == -1)
                    {
                        throw new PaymentActionFailedException(String.Format("Error code:{0}. Error Message:{1}", result.ErrorCode, result.ErrorMessage));
                    }
                    context.SetInfoForReports(card, "Troyka");
                    // This record is what OnPaymentAdded and Pay later read back with
                    // GetRollbackData<PSXData>.
                    context.SetRollbackData(new PSXData
                    {
                        card = card,
                        receipt = receipt,
                        cheque = order.Number.ToString(),
                        max_sum = result.MaxPoints,
                        min_sum = result.MinPoints,
                        IsAuthRequired = Settings.Default.AuthRequired
                    });
                }
                else
                {
                    throw new PaymentActionFailedException(String.Format("Error code:{0}. Error Message:{1}", result.ErrorCode, result.ErrorMessage));
                }
            }
            catch (Exception ex)
            {
                PluginContext.Log.Info(ex.Message);
                // Every failure, including the PaymentActionFailedException thrown above, is
                // rethrown with a card-check prefix before the message.
                throw new PaymentActionFailedException("Ошибка при проверке карты.\r\n" + ex.Message);
            }
            finally
            {
                PluginContext.Log.Info("Finally for collect data");
            }
        }

        /// <summary>
        /// Whichever input type matches last sets the card. From a magnetic stripe, only the part
        /// of Track 2 before '=' is kept. A result of none of these types leaves the card empty, so
        /// it fails the length check below.
        /// </summary>
        public static string ReadCard(IViewManager viewManager)
        {
            ExtendedInputSettings settings = new ExtendedInputSettings();
            settings.EnableBarcode = true;
            settings.EnableCardSlider = true;
            settings.EnableNumericString = true;
            settings.TabTitleBarcode = "Просканируйте штрихкод";
            settings.TabTitleNumericString = "Введите номер карты";
            IInputResult iResult = viewManager.ShowExtendedInputDialog("Считайте карту", "Проведите картой или отсканируйте штрихкод", settings);
            string tempCard = "";
            if (iResult is IBarcodeInputResult)
            {
                PluginContext.Log.Info("IBarcodeInputResult");
                tempCard = (iResult as IBarcodeInputResult).Barcode;
            }
            if (iResult is INumericStringInputResult)
            {
                PluginContext.Log.Info("INumericStringInputResult");
                tempCard = (iResult as INumericStringInputResult).NumericString;
            }
            if (iResult is ICardInputResult)
            {
                PluginContext.Log.Info("ICardInputResult");
                PluginContext.Log.InfoFormat("Track 2 is {0}", (iResult as ICardInputResult).Track2);
                tempCard = (iResult as ICardInputResult).Track2.Split(new char[] { '=' })[0];
            }
            PluginContext.Log.InfoFormat("Card is {0}", tempCard);
            // The && parts bind tighter than ||, and each length test runs before its Substring,
            // so a short string never reaches Substring. With the defaults (EAN13 "25",
            // EAN13_mobile "26", IdentificatorLength 10), a 13-character string starting with "25"
            // or "26" passes, since 10 + 2 + 1 = 13. So does a bare 10-character number. Anything
            // else is rejected.
            if (tempCard.Length == Settings.Default.IdentificatorLength + Settings.Default.EAN13.Length + 1
                && tempCard.Substring(0, Settings.Default.EAN13.Length) == Settings.Default.EAN13
                || tempCard.Length == Settings.Default.IdentificatorLength + Settings.Default.EAN13_mobile.Length + 1
                && tempCard.Substring(0, Settings.Default.EAN13_mobile.Length) == Settings.Default.EAN13_mobile)
            {
                PluginContext.Log.Info("Prefix is right. EAN13");
            }
            else if (tempCard.Length == Settings.Default.IdentificatorLength)
            {
                PluginContext.Log.Info("Card without prefix");
            }
            else
            {
                throw new PaymentActionFailedException("Неправильная карта/штрихкод или неправильно заданы префиксы");
            }
            return tempCard;
        }

        public void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operations, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            try
            {
                // Reads the PSXData stored by CollectData.
                PSXData psxData = context.GetRollbackData<PSXData>();
                // With EnableRound set, both bounds are floored, so a maximum of 123.75 becomes
                // 123.
                decimal min_sum = Settings.Default.EnableRound ? Math.Floor(psxData.min_sum) : psxData.min_sum;
                decimal max_sum = Settings.Default.EnableRound ? Math.Floor(psxData.max_sum) : psxData.max_sum;
                if (viewManager.ShowYesNoPopup(String.Format("Доступно для списания {0} бонусов", max_sum),
                    "Если вы хотите оплатить бонусами, нажмите - \"Да\". Для начисления бонусов нажмите - \"Нет\""))
                {
                    // Choosing Yes passes the rounded maximum and minimum to ChangePaymentItemSum,
                    // with the maximum given as the sum.
                    operations.ChangePaymentItemSum(max_sum, min_sum, max_sum, paymentItem, PluginContext.Operations.GetOrderById(order.Id), operations.AuthenticateByPin("YOUR_PIN"));
                }
                else
                {
                    // The discount type is found by name through the ExtraChargeType setting.
                    IDiscountType discountType = PluginContext.Operations.GetDiscountTypes().FirstOrDefault(a => a.Name == Settings.Default.ExtraChargeType);
                    if (discountType != null)
                    {
                        // A sum of 1 plus this discount is exactly the pair that IsEarning tests,
                        // so Pay and ReturnPayment later skip the service for this order.
                        operations.ChangePaymentItemSum(1, 1, 1, paymentItem, PluginContext.Operations.GetOrderById(order.Id), operations.AuthenticateByPin("YOUR_PIN"));
                        // Each call gets a freshly fetched order rather than the order parameter,
                        // so it works on the order as changed by the previous call.
                        operations.AddDiscount(discountType, operations.GetOrderById(order.Id), operations.AuthenticateByPin("YOUR_PIN"));
                    }
                    else
                    {
                        PluginContext.Log.Info("Нет надбавки, просто удаляем тип оплаты");
                        operations.DeletePaymentItem(paymentItem, PluginContext.Operations.GetOrderById(order.Id), operations.AuthenticateByPin("YOUR_PIN"));
                    }
                }
            }
            catch (Exception ex)
            {
                PluginContext.Log.Info(ex.Message);
                // Rethrowing with a bare throw keeps the original exception and its stack.
                throw;
            }
            finally
            {
                PluginContext.Log.Info("Finally for OnPaymentAdded");
            }
        }

        static IOrder GetOrderSafe(Guid orderId)
        {
            return PluginContext.Operations.TryGetOrderById(orderId);
        }

        /// <summary>
        /// The PSXData from CollectData supplies the card, receipt and cheque. After a successful
        /// spend, the rollback data is replaced with the service's transaction ID.
        /// </summary>
        public void Pay(decimal sum, IOrder order, Guid paymentTypeId, Guid transactionId, IPointOfSale pos, IUser cashier, IOperationService operations, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            try
            {
                // An earning order gets no spending request; a genuine 1-point spend on such an
                // order would be skipped too.
                if (IsEarning(order, sum))
                {
                    PluginContext.Log.Info("Это было начисление. Запрос не отправляем!");
                    return;
                }
                PSXData psxData = context.GetRollbackData<PSXData>();
                string confcode = null;
                string smsToken = null;
                PCXResult result;
                // Without required authorization the body runs once. With it, each pass makes a
                // fresh confirmation code, asks for a token and prompts for the SMS code. The loop
                // repeats while the spend fails with error code -391 or -390.
                do
                {
                    if (psxData.IsAuthRequired)
                    {
                        // A GUID with its dashes removed gives a 32-character hex confirmation
                        // code.
                        confcode = Guid.NewGuid().ToString().Replace("-", "");
                        result = APIPCX.GetAuthToken(psxData.card, psxData.receipt, psxData.cheque, confcode, sum);
                        PluginContext.Log.InfoFormat("Success:{0}. Error code:{1}, error message:{2}. Max points:{3}. Extra:{4}", result.Success, result.ErrorCode, result.ErrorMessage, result.MaxPoints, result.Extra);
                        if (result.Success)
                        {
                            // The code is read as a digit string, so its leading zeros are kept.
                            var smsResult = viewManager.ShowExtendedInputDialog("Введите код из смс", "Введите код из смс", new ExtendedInputSettings { EnableNumericString = true, TabTitleNumericString = "Введите код из смс" }) as INumericStringInputResult;
                            // A dialog result that is not a numeric string, such as a cancelled
                            // dialog, ends the payment.
                            if (smsResult == null)
                                throw new PaymentActionFailedException("Не введен код из смс");
                            smsToken = smsResult.NumericString;
                        }
                        else
                            throw new PaymentActionFailedException(String.Format("Error code:{0}. Error Message:{1}", result.ErrorCode, result.ErrorMessage));
                    }
                    // When authorization is off, confcode and smsToken stay null. The order lines
                    // come from a freshly fetched order.
                    result = APIPCX.AuthPoints(0, 0, 0, sum, psxData.receipt, psxData.cheque, psxData.card, Methods.GetCheque(GetOrderSafe(order.Id)).ToList(), confcode, smsToken);
                    PluginContext.Log.InfoFormat("Success:{0}. Error code:{1}, error message:{2}. Max points:{3}. Extra:{4}", result.Success, result.ErrorCode, result.ErrorMessage, result.MaxPoints, result.Extra);
                    if (!result.Success)
                    {
                        // The error is shown on every failed pass, including those that loop back
                        // for a new SMS code.
                        PluginContext.Operations.AddErrorMessage(result.ErrorMessage, PaymentSystemKey);
                    }
                } while (psxData.IsAuthRequired && (result.ErrorCode == -391 || result.ErrorCode == -390));
                if (result.Success)
                {
                    // Records the spent sum locally, adding a row or updating the sum and receipt
                    // of the one CollectData made. ChangeSum does nothing if that row is already
                    // processed.
                    if (StorageManager.Instance.TryGetBonusItemById(order.Id) == null)
                    {
                        StorageManager.Instance.AddBonusItem(order.Id, psxData.card, psxData.receipt, sum);
                    }
                    else
                    {
                        StorageManager.Instance.ChangeSum(order.Id, sum);
                        StorageManager.Instance.ChangeReceipt(order.Id, psxData.receipt);
                    }
                    ReceiptSlip receiptForSend = new ReceiptSlip()
                    {
                        Doc = Methods.GetPrintDoc(result.Cheque)
                    };
                    printer.Print(receiptForSend);
                    // ReturnPayment reads this value back with GetRollbackData() as the operation
                    // ID for the refund.
                    context.SetRollbackData(result.TransactionID);
                }
                else
                {
                    throw new PaymentActionFailedException(String.Format("Error code:{0}. Error Message:{1}", result.ErrorCode, result.ErrorMessage));
                }
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message);
                // Every failure is rethrown as a PaymentActionFailedException carrying only the
                // message.
                throw new PaymentActionFailedException(ex.Message);
            }
        }
        /// <summary>
        /// A sum of exactly 1 together with the extra-charge discount marks an earning order.
        /// </summary>
        private static bool IsEarning(IOrder order, decimal sum)
        {
            // Only a discount whose type name matches ExtraChargeType counts, and only while that
            // type is not deleted.
            IDiscountItem discountItem = order.Discounts.FirstOrDefault(a => a.DiscountType.Name == Settings.Default.ExtraChargeType);
            return discountItem != null && !discountItem.DiscountType.Deleted && (sum == 1);
        }

        /// <summary>
        /// Runs the same refund flow as ReturnPayment.
        /// </summary>
        public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pos, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            ReturnPayment(sum, orderId, paymentTypeId, transactionId, pos, cashier, printer, viewManager, context);
        }

        public void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pos, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            try
            {
                // The order number and stored card are both needed for the refund, so a missing
                // order ID stops here.
                if (orderId == null)
                {
                    throw new PaymentActionFailedException("Невозможно произвести возврат бонусов, не найден заказ");
                }
                IOrder order = PluginContext.Operations.GetOrderById(orderId.Value);
                // Pay sent no spend request for an earning order, so there is nothing to refund.
                if (IsEarning(order, sum))
                {
                    PluginContext.Log.Info("Это было начисление. Возврат не отправляем!");
                    return;
                }
                BonusItem bonusItem = StorageManager.Instance.TryGetBonusItemById(orderId.Value);
                if (bonusItem == null)
                {
                    throw new PaymentActionFailedException("Невозможно найти данные о транзакции");
                }
                PluginContext.Log.InfoFormat("ID WAS {0}", bonusItem.Name ?? "");

                // The refund goes out under a new receipt GUID, which also replaces the receipt
                // stored for the order.
                string refundReceipt = Guid.NewGuid().ToString();
                PluginContext.Log.InfoFormat("Айди транзакции возврата списания бонусов: " + refundReceipt);

                StorageManager.Instance.ChangeReceipt(orderId.Value, refundReceipt);
                string opId = context.GetRollbackData();//TransactionID
                PluginContext.Log.InfoFormat("Вовзрат списания бонусов. Заказ {0}, сумма: {1}", opId, sum);
                PluginContext.Log.InfoFormat("Карта: {0}", bonusItem.Card);
                
                // The refund carries the transaction ID saved by Pay, the card from the local
                // record and the order number as the cheque.
                PCXResult result = APIPCX.RefundPoints(0, 0, 0, sum, refundReceipt, order.Number.ToString(), bonusItem.Card, opId, null);
                if (result.Success)
                {
                    PluginContext.Log.Info(result.Cheque);
                    ReceiptSlip receiptForSend = new ReceiptSlip()
                    {
                        Doc = Methods.GetPrintDoc(result.Cheque)
                    };
                    printer.Print(receiptForSend);
                }
                else
                {
                    PluginContext.Log.InfoFormat("Код ошибки:{0}. Описание:{1}", result.ErrorCode, result.ErrorMessage);
                    // A failure with error code 1 still prints the returned cheque and ends
                    // without an exception; any other error code throws.
                    if (result.ErrorCode == 1)
                    {
                        ReceiptSlip receiptForSend = new ReceiptSlip()
                        {
                            Doc = Methods.GetPrintDoc(result.Cheque)
                        };
                        printer.Print(receiptForSend);
                    }
                    else
                    {
                        throw new PaymentActionFailedException(result.ErrorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Shuts down the API first, then disposes subscriptions in the reverse of the order they
        /// were pushed.
        /// </summary>
        public void Dispose()
		{
            APIPCX.Finalise();
			while (this.subscriptions.Count > 0)
			{
				this.subscriptions.Pop().Dispose();
			}
		}

		private readonly Stack<IDisposable> subscriptions = new Stack<IDisposable>();

        /// <summary>
        /// Returning false leaves the preliminary payment editing unchanged by this plugin.
        /// </summary>
        public bool OnPreliminaryPaymentEditing(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            return false;
        }

        public void ReturnPaymentWithoutOrder(decimal sum, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager)
        {
            throw new NotSupportedException();
        }

        public void PaySilently(decimal sum, Guid orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
        {
            throw new NotSupportedException();
        }

        public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always false, matching the silent methods above, which all throw NotSupportedException.
        /// </summary>
        public bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, IPaymentDataContext context)
        {
            return false;
        }
    }
}
