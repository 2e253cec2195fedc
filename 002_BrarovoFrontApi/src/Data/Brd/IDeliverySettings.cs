/*
 * Declares an empty public interface with no members to implement.
 */
namespace Brarovo.Front.Api.Data.Brd
{
    public interface IDeliverySettings
    {
    }
}
