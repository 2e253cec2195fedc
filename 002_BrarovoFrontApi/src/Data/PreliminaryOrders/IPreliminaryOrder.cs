/*
 * Declares the IPreliminaryOrder interface, which has no members.
 */
namespace Brarovo.Front.Api.Data.PreliminaryOrders
{
    public interface IPreliminaryOrder
    {
    }
}
