/*
 * Declares the ITable interface, which has no members declared.
 */
namespace Brarovo.Front.Api.Data.Organization.Sections
{
    public interface ITable
    {
    }
}
