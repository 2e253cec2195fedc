/*
 * Lists reserve cancel reasons; Other is the only value declared.
 */
namespace Brarovo.Front.Api.Data.Organization.Sections
{
    public enum ReserveCancelReason
    {
        Other
    }
}
