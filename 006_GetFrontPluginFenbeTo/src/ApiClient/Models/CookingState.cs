/*
 * Kitchen stage of an order item, serialized as its number 1, 2 or 3.
 */
namespace Get.Front.Plugin.FenbeTo.ApiClient.Models
{
    public enum CookingState
    {
        InProgress = 1,
        Ready = 2,
        Served = 3,
    }
}
