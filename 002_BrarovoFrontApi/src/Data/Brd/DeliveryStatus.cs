/*
 * Delivery statuses in declared order, numbered from 0 (New) to 5 (Cancelled).
 */
namespace Brarovo.Front.Api.Data.Brd
{
    public enum DeliveryStatus
    {
        New,
        Waiting,
        OnWay,
        Delivered,
        Closed,
        Cancelled
    }
}
