/*
 * Declares the ICashRegisterFactory interface, which has no members.
 */
namespace Brarovo.Front.Api.Devices
{
    public interface ICashRegisterFactory
    {
    }
}
