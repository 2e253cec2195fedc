/*
 * Lists printer selection modes; Default is the only value declared.
 */
namespace Brarovo.Front.Api.Data.Print
{
    public enum PrinterSelectionMode
    {
        Default
    }
}
