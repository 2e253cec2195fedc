/*
 * Declares the PreliminaryOrderItemProduct class, which has no members of its own.
 */
namespace Brarovo.Front.Api.Data.PreliminaryOrders
{
    public class PreliminaryOrderItemProduct
    {
    }
}
