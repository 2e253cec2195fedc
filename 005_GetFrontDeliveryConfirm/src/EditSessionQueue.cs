/*
 * Orders arrive through Enqueue and are handled on one background task. Each pass re-reads every
 * order it takes and confirms only those still New, setting their confirm time to now in an edit
 * session submitted under a user signed in by PIN, then reports the result to staff. An order that
 * is in use elsewhere goes back into the queue for a later pass. Any other failure drops the order
 * after staff see an error.
 */
using Get.Front.DeliveryConfirm.Properties;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Exceptions;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Get.Front.DeliveryConfirm
{
    /// <summary>
    /// Holds new delivery orders until they can be confirmed; a background loop started by the
    /// constructor drains it every ten seconds until the queue is disposed.
    /// </summary>
    public class EditSessionQueue : IDisposable
    {
        /// <summary>
        /// Shared by the loop and Dispose; cancelling it stops the while condition and interrupts a
        /// pending delay.
        /// </summary>
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        public EditSessionQueue()
        {
            // A concurrent queue because Enqueue may run while the loop is dequeuing.
            _queue = new ConcurrentQueue<IDeliveryOrder>();
            StartProcessing();
        }

        private ConcurrentQueue<IDeliveryOrder> _queue { get; set; }

        public void Enqueue(IDeliveryOrder delivery)
        {
            _queue.Enqueue(delivery);
        }

        private void StartProcessing()
        {
            Task.Factory.StartNew(async () =>
            {
                while (!_cancellation.IsCancellationRequested)
                {
                    // The wait comes before each pass, so a new order waits up to about ten
                    // seconds; cancelling during the wait throws, which ends the loop with no
                    // further pass.
                    await Task.Delay(10000, _cancellation.Token);

                    // The count is taken once, so orders put back during this pass wait for the
                    // next one. For example, with 3 queued and 1 in use, this pass makes 3
                    // attempts and the next pass finds that 1 order plus any new ones.
                    var count = _queue.Count;

                    if (Configuration.Default.FullLog || count > 0)
                    {
                        PluginContext.Log.Info($"Queue size: {count} items");
                    }

                    for (int i = 0; i < count; i++)
                    {
                        // Any exception from an attempt, including those TryEditDelivery rethrows,
                        // is swallowed here, so that order is dropped and the pass continues.
                        try
                        {
                            // Fails only if the queue runs empty sooner than the count said.
                            if (!_queue.TryDequeue(out IDeliveryOrder deliveryOrder))
                            {
                                PluginContext.Log.Warn("Can't deque delivery order!");
                                continue;
                            }

                            // Only orders still in the New status are confirmed; any other status
                            // is dropped from the queue with a notice to staff. The status is read
                            // from the order as it is now, not from the copy that was queued.
                            deliveryOrder = PluginContext.Operations.GetDeliveryOrderById(deliveryOrder.Id);
                            if (deliveryOrder.DeliveryStatus != DeliveryStatus.New)
                            {
                                PluginContext.Operations.AddWarningMessage($"Заказ №{deliveryOrder.Number} находится в статусе '{deliveryOrder.DeliveryStatus}' и не может быть автоматически подтвержден. Только заказы в статусе '{DeliveryStatus.New}' могут быть автоматически подтверждены.", DeliveryConfirmPlugin.Sender);
                                PluginContext.Log.Warn($"Delivery order status #{deliveryOrder.Number} (orderId: {deliveryOrder.Id}) (deliveryId: {deliveryOrder.DeliveryId}) - '{deliveryOrder.DeliveryStatus}'. The order can be confirmed only in the '{DeliveryStatus.New}' status.");
                                continue;
                            }

                            PluginContext.Log.Info("Delivery order was deque:\n" +
                                $"Id: '{deliveryOrder.Id}'\n" +
                                $"DeliveryId: '{deliveryOrder.DeliveryId}'\n" +
                                $"Number: {deliveryOrder.Number}\n" +
                                $"ExternalNumber: '{deliveryOrder.ExternalNumber}'\n" +
                                $"OrderType Id: '{deliveryOrder.OrderType.Id}'\n" +
                                $"OrderType Name: '{deliveryOrder.OrderType.Name}'\n" +
                                $"ClientName: '{deliveryOrder.Client?.Name} {deliveryOrder.Client?.Surname}'\n" +
                                $"ExpectedDeliverTime: '{deliveryOrder.ExpectedDeliverTime}'\n" +
                                $"FullSum: {deliveryOrder.FullSum}");

                            if (!TryEditDelivery(deliveryOrder))
                            {
                                // False means the order was in use, so it goes to the back of the
                                // queue for the next pass.
                                _queue.Enqueue(deliveryOrder);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            });
        }

        private bool TryEditDelivery(IDeliveryOrder deliveryOrder)
        {
            try
            {
                // A new credential and edit session are created for each attempt.
                var credentials = PluginContext.Operations.AuthenticateByPin("<PLUGIN_USER_PIN>");
                var session = PluginContext.Operations.CreateEditSession();
                // Read again so the session edits the order as it is now.
                deliveryOrder = PluginContext.Operations.GetDeliveryOrderById(deliveryOrder.Id);
                session.ChangeDeliveryConfirmTime(DateTime.Now, deliveryOrder);
                PluginContext.Log.Info("TrySubmit started!");
                PluginContext.Operations.SubmitChanges(credentials, session);
                PluginContext.Operations.AddNotificationMessage($"Заказ №{deliveryOrder.Number} автоматически подтвержден.", DeliveryConfirmPlugin.Sender);
                PluginContext.Log.Info($"Delivery #{deliveryOrder.Number} is automatically confirmed. DeliveryType: {deliveryOrder.OrderType.Name}");
                return true;
            }
            catch (Exception e)
            {
                // Staff see this on every failed attempt, including in-use conflicts that will be
                // retried.
                PluginContext.Operations.AddErrorMessage($"Не удалось подтвердить автоматически заказ №{deliveryOrder.Number}.", DeliveryConfirmPlugin.Sender);
                PluginContext.Log.Error(e.Message, e);

                // Only an in-use conflict counts as retryable; any other exception goes up to the
                // loop.
                if (e is EntityAlreadyInUseException)
                {
                    return false;
                }

                throw e;
            }
        }

        /// <summary>
        /// Stops the background loop; orders still queued are not confirmed.
        /// </summary>
        public void Dispose()
        {
            // Does not wait for the loop, so a pass already under way finishes its items.
            _cancellation.Cancel();
        }
    }
}
