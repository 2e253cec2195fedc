/*
 * Declares a memberless interface passed as the device to every IChequeTaskProcessor hook.
 */
namespace Brarovo.Front.Api.Data.Device
{
    public interface ICashRegisterInfo
    {
    }
}
