/*
 * Declares the IPrinterRef interface, which carries no members.
 */
namespace Brarovo.Front.Api.Data.Print
{
    public interface IPrinterRef
    {
    }
}
