/*
 * Declares the CashRegisterStatus class, which defines no members at all.
 */
namespace Brarovo.Front.Api.Data.Device.Results
{
    public class CashRegisterStatus
    {
    }
}
