/*
 * Declares the ITaxCategory interface, which has no members of its own.
 */
namespace Brarovo.Front.Api.Data.Taxes
{
    public interface ITaxCategory
    {
    }
}
