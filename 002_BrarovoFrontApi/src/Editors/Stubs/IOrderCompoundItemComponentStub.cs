/*
 * Marks component stubs returned by AddPrimaryComponent; each is also an item stub.
 */
namespace Brarovo.Front.Api.Editors.Stubs
{
    public interface IOrderCompoundItemComponentStub : IOrderItemStub
    {
    }
}
