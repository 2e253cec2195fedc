/*
 * Enum with a single member, All, whose value is zero.
 */
namespace Brarovo.Front.Api.Data.Brd
{
    public enum ClientFields
    {
        All
    }
}
