/*
 * Declares the IPriceCategory interface, which carries no members.
 */
namespace Brarovo.Front.Api.Data.Organization
{
    public interface IPriceCategory
    {
    }
}
