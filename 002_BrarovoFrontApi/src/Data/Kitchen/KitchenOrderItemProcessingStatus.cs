/*
 * Lists four kitchen item processing states: IDLE, PROCESSING, COOKED and COMPLETED.
 */
namespace Brarovo.Front.Api.Data.Kitchen
{
    public enum KitchenOrderItemProcessingStatus
    {
        IDLE,
        PROCESSING,
        COOKED,
        COMPLETED
    }
}
