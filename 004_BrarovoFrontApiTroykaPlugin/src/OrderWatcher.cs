/*
 * Observes order updates and raises OnOrderDeleted once per order that turns up with Deleted
 * status. It tracks already-seen deleted IDs in a list seeded at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;

namespace Brarovo.Front.Api.TroykaPlugin
{
    public class OrderWatcher : IObserver<IOrder>, IObserver<EntityChangedEventArgs<IOrder>>
    {
        /// <summary>
        /// IDs of orders already known as deleted; an ID is added before the event fires, so the
        /// event is not raised twice for the same order.
        /// </summary>
        private List<Guid> deletedOrderIds;

        public event EventHandler<IOrder> OnOrderDeleted;

        public OrderWatcher()
        {
            var orders = PluginContext.Operations.GetOrders();
            // Orders already deleted at startup are recorded up front so they never raise the
            // event.
            this.deletedOrderIds = orders.Where(o => o.Status == OrderStatus.Deleted).Select(o => o.Id).ToList();
            PluginContext.Log.InfoFormat("On init: deleted orders '{0}'.", this.deletedOrderIds.Count);   
        }

        public void OnCompleted()
        {
            PluginContext.Log.Info("OnCompleted");
        }

        public void OnError(Exception error)
        {
            PluginContext.Log.Error(error.ToString());
        }

        public void OnNext(IOrder value)
        {
            if (value.Status == OrderStatus.Deleted && !this.deletedOrderIds.Contains(value.Id))
            {
                this.deletedOrderIds.Add(value.Id);
                if (this.OnOrderDeleted != null)
                {
                    this.OnOrderDeleted(this, value);
                }
            }
        }

        /// <summary>
        /// Same check as the IOrder overload, applied to the changed entity.
        /// </summary>
        public void OnNext(EntityChangedEventArgs<IOrder> next)
        {
            IOrder value = next.Entity;
            if (value.Status == OrderStatus.Deleted && !this.deletedOrderIds.Contains(value.Id))
            {
                this.deletedOrderIds.Add(value.Id);
                if (this.OnOrderDeleted != null)
                {
                    this.OnOrderDeleted(this, value);
                }
            }
        }

    }
}
