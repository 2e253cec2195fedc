/*
 * Declares the Document class for printing, which defines no members.
 */
namespace Brarovo.Front.Api.Data.Print
{
    public class Document
    {
    }
}
