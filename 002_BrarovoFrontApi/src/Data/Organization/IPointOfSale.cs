/*
 * Declares a memberless interface passed to the external processor's pay, cancel and return calls.
 */
namespace Brarovo.Front.Api.Data.Organization
{
    public interface IPointOfSale
    {
    }
}
