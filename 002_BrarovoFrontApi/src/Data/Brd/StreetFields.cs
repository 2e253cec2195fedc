/*
 * Lists the street fields; Name is the only member declared.
 */
namespace Brarovo.Front.Api.Data.Brd
{
    public enum StreetFields
    {
        Name
    }
}
