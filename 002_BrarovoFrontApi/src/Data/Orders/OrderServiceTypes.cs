/*
 * Lists three order service types: Common, DeliveryByCourier and DeliveryByClient.
 */
namespace Brarovo.Front.Api.Data.Orders
{
    public enum OrderServiceTypes
    {
        Common,
        DeliveryByCourier,
        DeliveryByClient
    }
}
