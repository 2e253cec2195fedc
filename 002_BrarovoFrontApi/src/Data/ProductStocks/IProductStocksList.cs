/*
 * Declares the IProductStocksList interface, which has no members.
 */
namespace Brarovo.Front.Api.Data.ProductStocks
{
    public interface IProductStocksList
    {
    }
}
