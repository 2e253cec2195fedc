/*
 * Declares the ITransportSettings interface, which has no members.
 */
namespace Brarovo.Front.Api.Data.Organization
{
    public interface ITransportSettings
    {
    }
}
