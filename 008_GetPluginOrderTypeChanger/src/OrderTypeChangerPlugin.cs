/*
 * Sets the configured order type on newly created orders that have an externally processed
 * payment: courier-delivery orders get the configured delivery type and client-pickup orders get
 * the configured pickup type. The constructor reads two type ids from the settings and resolves
 * each against the active order types. It then logs all active types and subscribes to order
 * creation. Any failure during startup is logged, shown to the user and followed by
 * PluginContext.Shutdown. Matching orders pass from OnOrderCreated to UpdateOrderType, which skips
 * orders with marked products and retries on conflicts.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using Get.Plugin.OrderTypeChanger.Properties;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Attributes;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Extensions;

namespace Get.Plugin.OrderTypeChanger
{
    [PluginLicenseModuleId(21016318)]
    public class OrderTypeChangerPlugin : IFrontPlugin
    {
        public const string PluginName = "OrderTypeChanger";
        /// <summary>
        /// Holds the order-created subscription. It stays null if the constructor fails before
        /// assigning it, which is why Dispose checks for null.
        /// </summary>
        private readonly CompositeDisposable _subscriptions;

        /// <summary>
        /// Resolved once in the constructor and afterwards only read by OnOrderCreated.
        /// </summary>
        private IOrderType _deliveryOrderType;
        private IOrderType _pickupOrderType;

        /// <summary>
        /// Плагин для автоматического проставления типов заказов (доставка/самовывоз) для заказов с внешней оплатой.
        /// </summary>
        public OrderTypeChangerPlugin()
        {
            try
            {
                Guid deliveryOrderTypeId = Settings.Default.DeliveryOrderTypeId;
                Guid pickupOrderTypeId = Settings.Default.PickupOrderTypeId;

                // An empty Guid in either setting counts as missing configuration. The throw moves
                // control to the catch below, which handles the shutdown.
                if (deliveryOrderTypeId == Guid.Empty || pickupOrderTypeId == Guid.Empty)
                {
                    PluginContext.Operations.AddErrorMessage("Неверныe настройки конфигурационного файла", PluginName);
                    throw new Exception("Incorrect configuration file settings");
                }

                // Each id must match an active order type with the expected service type, so a
                // pickup id placed in the delivery setting fails here.
                _deliveryOrderType = GetOrderTypeById(deliveryOrderTypeId, OrderServiceTypes.DeliveryByCourier);
                _pickupOrderType = GetOrderTypeById(pickupOrderTypeId, OrderServiceTypes.DeliveryByClient);
                PrintOrderTypes();

                var subscriptions = new CompositeDisposable();

                // Only Created events pass this filter, and only orders with at least one
                // externally processed payment reach OnOrderCreated.
                subscriptions.Add(PluginContext.Notifications.OrderChanged
                    .Where(e => e.EventType == EntityEventType.Created)
                    .Select(e => e.Entity)
                    .Where(o => o.Payments.Any(i => i.IsProcessedExternally))
                    .Subscribe(OnOrderCreated));

                _subscriptions = subscriptions;
                PluginContext.Operations.AddNotificationMessage("Плагин успешно запущен!", PluginName);
            }
            catch(Exception ex) 
            {
                // Logs the active order types again so the log lists the valid ids even when
                // resolution failed.
                PrintOrderTypes();
                PluginContext.Log.Error($"{ex}");
                PluginContext.Operations.AddErrorMessage("Не удалось запустить плагин OrderTypeChanger, обратитесь в техническую поддержку.", PluginName);
                PluginContext.Shutdown();
            }
            
        }


        private IOrderType GetOrderTypeById(Guid orderTypeId, OrderServiceTypes serviceType)
        {
            IOrderType orderType = PluginContext.Operations.GetOrderTypes().FirstOrDefault(i => i.IsActive && i.Id == orderTypeId && i.OrderServiceType == serviceType);
            if (orderType == null)
            {
                PluginContext.Operations.AddErrorMessage($"Неверный id [{orderTypeId}] типа заказа. Проверьте конфигурационный файл.", PluginName);
                throw new Exception($"Invalid order type ID [{orderTypeId}]. Check the configuration file.");
            }
            return orderType;
        }

        private static void PrintOrderTypes()
        {
            var orderTypes = PluginContext.Operations.GetOrderTypes().Where(i => i.IsActive).ToList();
            string log = "=========== Order Types ===========";
            foreach (var orderType in orderTypes)
            {
                log += $"\nId [{orderType.Id}], Name: '{orderType.Name}'";
            }
            PluginContext.Log.Info(log);
        }

        private void UpdateOrderType(IOrder order, IOrderType newOrderType, int attempt = 1)
        {
            try
            {
                // Marked products are checked on plain product items and on the primary component
                // of compound items. A null nomenclature code counts as unmarked.
                if (order.Items.OfType<IOrderProductItem>().Any(i => i.Product.OuterEconomicActivityNomenclatureCode?.IsMarked ?? false) ||
                    order.Items.OfType<IOrderCompoundItem>().Any(i => i.PrimaryComponent.Product.OuterEconomicActivityNomenclatureCode?.IsMarked ?? false))
                {
                    PluginContext.Log.Warn("The order contains products subject to mandatory labeling. The order type will not be changed.");
                    return;
                }
                // Waits one second, then reloads the order by id so that SetOrderType works on
                // current data rather than on the snapshot from the event.
                Thread.Sleep(1000);
                var currentOrder = PluginContext.Operations.TryGetDeliveryOrderById(order.Id);
                PluginContext.Operations.SetOrderType(newOrderType, currentOrder, PluginContext.Operations.GetDefaultCredentials());
                PluginContext.Log.Info($"Order {currentOrder.Number}[{currentOrder.Id}] updated with type \"{newOrderType.Name}\"[{newOrderType.Id}].");
            }
            catch (Exception ex) when (ex is EntityAlreadyInUseException || ex is EntityModifiedException)
            {
                // Retries recursively with the original snapshot. Attempt starts at 1, so there
                // are at most 10 tries, and each one sleeps and re-reads the order.
                if(attempt < 10)
                {
                    attempt++;
                    PluginContext.Log.Warn($"{ex.Message} Order number {order.Number}");
                    UpdateOrderType(order, newOrderType, attempt);
                }
                else
                {
                    PluginContext.Log.Error($"Maximum attempts to update order type reached. Order number {order.Number}");
                    PluginContext.Operations.AddErrorMessage($"Не удалось изменить тип заказа №{order.Number}", PluginName);
                }
            }
            catch (Exception ex)
            {
                // Any other exception is only logged, with no retry and no message to the user.
                PluginContext.Log.Error($"{ex}");
            }
        }

        private void OnOrderCreated(IOrder order)
        {
            try
            {
                // The comparison is by reference, so orders that already hold the resolved
                // instance are left alone. Other service types are ignored.
                if (order.OrderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier && order.OrderType != _deliveryOrderType)
                {
                    UpdateOrderType(order, _deliveryOrderType);
                }
                else if (order.OrderType.OrderServiceType == OrderServiceTypes.DeliveryByClient && order.OrderType != _pickupOrderType)
                {
                    UpdateOrderType(order, _pickupOrderType);
                }
            }
            catch (Exception ex) when (!(ex is EntityAlreadyInUseException) && !(ex is EntityModifiedException))
            {
                // Errors from outside the retry logic, such as one raised while reading the order
                // type, are logged and shown to the user.
                PluginContext.Log.Error($"{ex}");
                PluginContext.Operations.AddErrorMessage(ex.Message, PluginName);
            }
        }

        public void Dispose()
        {
            _subscriptions?.Dispose();
        }
    }
}
