/*
 * Declares the IOrderServiceItem interface, which carries no members.
 */
namespace Brarovo.Front.Api.Data.Orders
{
    public interface IOrderServiceItem
    {
    }
}
