/*
 * Declares an empty public class with no members or behavior.
 */
namespace Brarovo.Front.Api.Data.Assortment
{
    public class ProductsSellingRestrictions
    {
    }
}
