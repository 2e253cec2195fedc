/*
 * Sets the plugin up at startup. It logs the active delivery order types, validates the order type
 * Ids from the settings, and only if both succeed creates the confirmation queue and subscribes to
 * delivery order notifications. Each new delivery whose current order type is in the validated
 * list is handed to the queue, which confirms it later on its own loop. A failed startup check
 * asks the host to shut the plugin down, and Dispose releases the subscription and stops the
 * queue.
 */
using Get.Front.DeliveryConfirm.Exceptions;
using Newtonsoft.Json;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Attributes;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Get.Front.DeliveryConfirm
{
    [PluginLicenseModuleId(21016318)]
    public sealed class DeliveryConfirmPlugin : IFrontPlugin
    {
        /// <summary>
        /// Sender name passed with the messages shown to staff, both here and from the queue.
        /// </summary>
        internal const string Sender = "DeliveryConfirm Plugin";

        private readonly CompositeDisposable _subscriptions;

        /// <summary>
        /// Created only after the settings pass validation, so it stays null when startup fails,
        /// which is why Dispose checks for null.
        /// </summary>
        private EditSessionQueue _editSessionQueue { get; set; }

        /// <summary>
        /// Parsed and validated order type Ids from the settings, set by OrderTypesListCorrect and
        /// read by the change handler.
        /// </summary>
        private static List<Guid> OrderTypeIds;

        public DeliveryConfirmPlugin()
        {
            try
            {
                // Runs first: if no active delivery order type exists it throws ArgumentException,
                // and the handler below shuts the plugin down before the settings are checked.
                PrintOrderTypeIds();

                // The check logs its own errors and returns false, so this exception exists only
                // to reach the shutdown path.
                if (!OrderTypesListCorrect())
                {
                    throw new ConfigSettingsException("Incorrect setting for the 'CheckOrderTypeIds' parameter.");
                }

                _editSessionQueue = new EditSessionQueue();

                // Only Created events pass the filter, so edits to existing deliveries never reach
                // the handler.
                _subscriptions = new CompositeDisposable
                {
                    PluginContext.Notifications.DeliveryOrderChanged
                    .Where(d => d.EventType == EntityEventType.Created)
                    .Subscribe(HandlerDeliveryOrderUpdate)
                };

                PluginContext.Log.Info("Configuration:");
                PluginContext.Log.Info("CheckOrderTypeIds: " + JsonConvert.SerializeObject(OrderTypeIds));
                PluginContext.Log.Info("Plugin has been successfully launched.");
            }
            catch (ConfigSettingsException ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
                PluginContext.Shutdown();
            }
            catch (ArgumentException ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
                PluginContext.Shutdown();
            }
            catch (Exception ex)
            {
                // Other exceptions are logged, but the host is not asked to shut down.
                PluginContext.Log.Error(ex.Message, ex);
            }
        }

        private void PrintOrderTypeIds()
        {
            string listOrderTypeIds;

            try
            {
                listOrderTypeIds = string.Empty;

                List<IOrderType> deliveriesList = PluginContext.Operations.GetOrderTypes().Where(OrderTypeCorrect)?.ToList() ?? new List<IOrderType>();

                if (deliveriesList.Count <= 0)
                {
                    throw new ArgumentException("Order types not found.");
                }

                // Sorted by name so the log lists types in a stable order.
                deliveriesList.OrderBy(x => x.Name).ToList().ForEach(i =>
                {
                    listOrderTypeIds += OrderTypeInfo(listOrderTypeIds, i);
                });

                if (string.IsNullOrEmpty(listOrderTypeIds))
                {
                    throw new ArgumentException("Order types not found.");
                }

                PluginContext.Log.Info("=========== Order Types ===========\n" + listOrderTypeIds);
                PluginContext.Log.Info("===================================");
            }
            catch (Exception)
            {
                throw;
            }
        }

        private string OrderTypeInfo(string currentInfo, IOrderType i)
        {
            // Returns one entry, with a leading newline only when text already exists, so for two
            // types the caller ends up with two lines and no leading or trailing newline.
            return !string.IsNullOrEmpty(currentInfo) ? $"\nId: {i.Id}, Name: '{i.Name}'" : $"Id: {i.Id}, Name: '{i.Name}'";
        }

        private bool OrderTypeCorrect(IOrderType orderType)
        {
            return orderType.IsActive && (orderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier || orderType.OrderServiceType == OrderServiceTypes.DeliveryByClient);
        }

        /// <summary>
        /// Изменение доставки.
        /// </summary>
        /// <param name="deliveryOrder">Доставка.</param>
        private void HandlerDeliveryOrderUpdate(EntityChangedEventArgs<IDeliveryOrder> deliveryOrder)
        {
            try
            {
                PluginContext.Log.Info("Delivery is created. Data:\n" +
                    $"Id: '{deliveryOrder.Entity.Id}'\n" +
                    $"Number: {deliveryOrder.Entity.Number}\n" +
                    $"OrderType Id: '{deliveryOrder.Entity.OrderType.Id}'\n" +
                    $"DeliveryStatus: '{deliveryOrder.Entity.DeliveryStatus}'");

                // The order is fetched again by Id, and its current order type decides whether it
                // is queued; the entity from the event is what gets enqueued.
                var currentOrder = PluginContext.Operations.GetDeliveryOrderById(deliveryOrder.Entity.Id);

                if (OrderTypeIds.Any(d => d.Equals(currentOrder.OrderType.Id)))
                {
                    _editSessionQueue.Enqueue(deliveryOrder.Entity);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged here rather than passed back to the notification stream.
                PluginContext.Log.Error(ex.Message, ex);
            }
        }

        private bool OrderTypesListCorrect()
        {
            try
            {
                var validOrderTypeIds = new List<Guid>();

                // Each entry must parse as a non-empty Guid, exist as an order type and be a
                // courier or client delivery type; the first entry that fails ends the whole
                // check.
                foreach (var orderTypeId in Properties.Configuration.Default.CheckOrderTypeIds)
                {
                    if (!Guid.TryParse(orderTypeId, out Guid currentOrderTypeId) || currentOrderTypeId.Equals(Guid.Empty))
                    {
                        throw new ConfigSettingsException($"Некорректное значение Id типа заказа ({orderTypeId})");
                    }

                    var typeInfo = PluginContext.Operations.TryGetOrderTypeById(currentOrderTypeId);

                    if (typeInfo == null)
                    {
                        PluginContext.Log.Error($"Order type with id '{currentOrderTypeId}' not found.");
                        throw new ConfigSettingsException($"Тип заказа с Id '{orderTypeId}' не найден. Проверьте корректность данных в конфигурационном файле плагина и перезагрузите braratroFront.");
                    }

                    // Unlike the startup listing, this check does not look at the type's IsActive
                    // flag.
                    if (typeInfo.OrderServiceType != OrderServiceTypes.DeliveryByCourier && typeInfo.OrderServiceType != OrderServiceTypes.DeliveryByClient)
                    {
                        PluginContext.Log.Error($"Order service type for order type '{typeInfo.Name}'({currentOrderTypeId}) incorrect ({typeInfo.OrderServiceType}).");
                        throw new ConfigSettingsException($"Некорректный сервисный тип заказа для типа заказа '{typeInfo.Name}'({currentOrderTypeId}). Проверьте корректность данных в конфигурационном файле плагина и перезагрузите braratroFront.");
                    }

                    validOrderTypeIds.Add(currentOrderTypeId);
                }

                // The static list is replaced only after every entry passes, so a failed check
                // leaves it untouched; an empty settings list passes and leaves no type to match.
                OrderTypeIds = new List<Guid>(validOrderTypeIds);
                return true;
            }
            catch (ConfigSettingsException ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
                // Besides being logged, the message is shown to staff under the plugin's sender
                // name.
                PluginContext.Operations.AddErrorMessage(ex.Message, Sender);
                return false;
            }
        }

        public void Dispose()
        {
            // Either field may be null if the constructor failed early.
            _subscriptions?.Dispose();
            _editSessionQueue?.Dispose();
        }
    }
}
