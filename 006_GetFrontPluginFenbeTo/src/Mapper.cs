/*
 * Builds the backend request from a front order. It reads the first customer's card and finds the
 * kitchen order whose BaseOrderId matches the order. Each non-deleted product and compound that
 * has a cooking place and a matching kitchen cooking item becomes an Item. The kitchen processing
 * status becomes a CookingState, and the cooking place name becomes food or drink. It returns null
 * when the kitchen order, the live order items or the kitchen items are missing. Exceptions are
 * logged and rethrown, and they end in Observers.OnOrderChanged.
 */
namespace Get.Front.Plugin.FenbeTo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.Front.Api;
    using Brarovo.Front.Api.Data.Kitchen;
    using Brarovo.Front.Api.Data.Orders;

    using Get.Front.Plugin.FenbeTo.ApiClient.Models;

    public static class Mapper
    {
        public static PostOrderReq OrderToPostOrderReq(IOrder order)
        {
            // Starts empty so that an order without customers sends an empty card. Only the first
            // of several customers is used, and a null CardNumber also becomes empty through the
            // ?? below.
            var clientcard = "";
            if (order.CustomerIds != null && order.CustomerIds.Count > 0)
            {
                clientcard = PluginContext.Operations.GetClientById(order.CustomerIds.First()).CardNumber;
            }
            var request = new PostOrderReq()
            {
                DepartmentId = FenbeToPlugin.DepartmentId,
                GroupId = FenbeToPlugin.GroupId,
                OrderId = order.Id,
                OrderNumber = order.Number,
                CardNumber = clientcard ?? string.Empty,
                IsDeleted = order.Status == OrderStatus.Deleted,
                Items = new List<Item>()
            };

            // Only the first kitchen order with this BaseOrderId is used; if several exist, items
            // from the others are ignored.
            var kitchenOrder = PluginContext.Operations.GetKitchenOrders()
                 .Where(o => o.BaseOrderId == order.Id)
                 .FirstOrDefault();

            if (kitchenOrder == null)
            {
                PluginContext.Log.Warn($"Kitchen order for order #{order.Number} ({order.Id}) not found.");
                return null;
            }

            // Counts non-deleted items of any type. An order whose items are all deleted returns
            // null here instead of a request with an empty Items list.
            if (order.Items == null || order.Items.Count(i => !i.Deleted) == 0)
            {
                PluginContext.Log.Warn($"Items in order #{order.Number} ({order.Id}) not found.");
                return null;
            }

            if (kitchenOrder.Items == null || kitchenOrder.Items.Count == 0)
            {
                PluginContext.Log.Warn($"Items in kitchen order #{kitchenOrder.Number} ({order.Id}) not found.");
                return null;
            }

            PluginContext.Log.Info($"Order items count founded: {order.Items.Count}. Kitchen order items count founded: {kitchenOrder.Items.Count}.");

            // Products and compounds are matched against the same kitchen item list; products come
            // first in Items, followed by compound components.
            var products = BraratroProductToItem(order.Items.OfType<IOrderProductItem>().Where(i => !i.Deleted)?.ToList() ?? new List<IOrderProductItem>(), kitchenOrder.Items.ToList());
            request.Items.AddRange(products);

            var compounds = BraratroCompoundToItem(order.Items.OfType<IOrderCompoundItem>().Where(i => !i.Deleted)?.ToList() ?? new List<IOrderCompoundItem>(), kitchenOrder.Items.ToList());
            request.Items.AddRange(compounds);

            return request;
        }

        private static List<Item> BraratroProductToItem(List<IOrderProductItem> productItems, List<IKitchenOrderCookingItem> cookingItems)
        {
            try
            {
                var resp = new List<Item>();

                foreach (var product in productItems)
                {
                    // A product is skipped if it has no cooking place type, or if no kitchen
                    // cooking item has a BaseOrderItemId equal to the product id. Example: two
                    // live products, one without a cooking place, yield one Item.
                    if (product.Product?.CookingPlaceType != null)
                    {
                        var cookingItem = cookingItems.Where(c => c.BaseOrderItemId == product.Id).FirstOrDefault();
                        if (cookingItem != null)
                        {
                            resp.Add(new Item
                            {
                                Id = product.Id,
                                CookingPlaceId = product.Product.CookingPlaceType.Id,
                                Name = product.Product.Name,
                                CookingState = ConvertBraratroProductStatusToCookingState(cookingItem.ProcessingStatus),
                                Type = ConvertCookingPlaceNameToConstValue(product.Product.CookingPlaceType.Name),
                            });
                        }
                    }
                }
                return resp;
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"BraratroProductToItem error", ex);
                // A bare throw keeps the original stack trace for the caller's log.
                throw;
            }
        }

        private static List<Item> BraratroCompoundToItem(List<IOrderCompoundItem> compoundItems, List<IKitchenOrderCookingItem> cookingItems)
        {
            try
            {
                var resp = new List<Item>();

                foreach (var compound in compoundItems)
                {
                    if (compound?.PrimaryComponent.Product.CookingPlaceType != null)
                    {
                        // Both components look up the cooking item by the compound's own id, so
                        // they report the same processing status.
                        var cookingItem = cookingItems.Where(c => c.BaseOrderItemId == compound.Id).FirstOrDefault();
                        if (cookingItem != null)
                        {
                            resp.Add(new Item
                            {
                                Id = compound.PrimaryComponent.Id,
                                CookingPlaceId = compound.PrimaryComponent.Product.CookingPlaceType.Id,
                                Name = compound.PrimaryComponent.Product.Name,
                                CookingState = ConvertBraratroProductStatusToCookingState(cookingItem.ProcessingStatus),
                                Type = ConvertCookingPlaceNameToConstValue(compound.PrimaryComponent.Product.CookingPlaceType.Name),
                            });
                        }
                    }

                    if (compound?.SecondaryComponent?.Product.CookingPlaceType != null)
                    {
                        var cookingItem = cookingItems.Where(c => c.BaseOrderItemId == compound.Id).FirstOrDefault();
                        if (cookingItem != null)
                        {
                            // Each component is reported under its own id, so one compound can add
                            // two Items.
                            resp.Add(new Item
                            {
                                Id = compound.SecondaryComponent.Id,
                                CookingPlaceId = compound.SecondaryComponent.Product.CookingPlaceType.Id,
                                Name = compound.SecondaryComponent.Product.Name,
                                CookingState = ConvertBraratroProductStatusToCookingState(cookingItem.ProcessingStatus),
                                Type = ConvertCookingPlaceNameToConstValue(compound.SecondaryComponent.Product.CookingPlaceType.Name),
                            });
                        }
                    }
                }
                return resp;
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"BraratroProductToItem error", ex);
                throw;
            }
        }

        private static CookingState ConvertBraratroProductStatusToCookingState(KitchenOrderItemProcessingStatus orderItemStatus)
        {
            // COMPLETED maps to Served (3) and COOKED maps to Ready (2); every other status
            // becomes InProgress (1).
            if (orderItemStatus == KitchenOrderItemProcessingStatus.COMPLETED)
            {
                return CookingState.Served;
            }

            if (orderItemStatus == KitchenOrderItemProcessingStatus.COOKED)
            {
                return CookingState.Ready;
            }

            return CookingState.InProgress;
        }

        private static string ConvertCookingPlaceNameToConstValue(string name)
        {
            // ToLower uses the current culture, and matching is by substring of English or Russian
            // words. So a name like Kitchen Bar counts as food, while Bar counts as drink. A null
            // name throws here and is caught by the calling conversion method.
            var nameLowerCase = name.ToLower();
            if (nameLowerCase.Contains("food") 
                || nameLowerCase.Contains("еда") 
                || nameLowerCase.Contains("kitchen") 
                || nameLowerCase.Contains("кухня"))
            {
                return Consts.Food;
            }
            else
            {
                return Consts.Drink;
            }
        }
    }
}
