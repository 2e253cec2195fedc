/*
 * Lists order item courses; MainCourse is the only value declared.
 */
namespace Brarovo.Front.Api.Data.Orders
{
    public enum OrderItemCourse
    {
        MainCourse
    }
}
