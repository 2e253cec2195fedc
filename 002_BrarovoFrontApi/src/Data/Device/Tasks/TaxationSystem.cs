/*
 * Lists two taxation systems, Common and Simplified.
 */
namespace Brarovo.Front.Api.Data.Device.Tasks
{
    public enum TaxationSystem
    {
        Common,
        Simplified
    }
}
