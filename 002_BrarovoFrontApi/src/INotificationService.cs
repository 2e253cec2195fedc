/*
 * Exposes host events as observables: order, delivery and kitchen order changes arrive as
 * EntityChangedEventArgs pairing the entity with its change kind, next to screen changes and cafe
 * session closing. Cash cheque printing instead takes a Guid-to-CashCheque handler and returns an
 * IDisposable.
 */
using System;
using Brarovo.Front.Api.Data.Cheques;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Screens;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// Уведомления хоста.
    /// </summary>
    public interface INotificationService
    {
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged { get; }
        IObservable<IScreen> ScreenChanged { get; }
        IObservable<ICafeSession> CafeSessionClosing { get; }
        IDisposable SubscribeOnCashChequePrinting(Func<Guid, CashCheque> handler);
    }
}
