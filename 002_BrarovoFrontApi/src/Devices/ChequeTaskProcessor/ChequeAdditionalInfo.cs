/*
 * Declares the ChequeAdditionalInfo class, which defines no members at all.
 */
namespace Brarovo.Front.Api.Devices.ChequeTaskProcessor
{
    public class ChequeAdditionalInfo
    {
    }
}
