/*
 * Marks compound item stubs, which AddPrimaryComponent takes to attach components.
 */
namespace Brarovo.Front.Api.Editors.Stubs
{
    public interface IOrderCompoundItemStub : IOrderItemStub
    {
    }
}
