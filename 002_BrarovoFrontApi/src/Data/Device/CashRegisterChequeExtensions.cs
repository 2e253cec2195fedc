/*
 * Declares a memberless class that BeforeDoCheckAction receives beside the cheque task.
 */
namespace Brarovo.Front.Api.Data.Device
{
    public class CashRegisterChequeExtensions
    {
    }
}
