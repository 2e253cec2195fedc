/*
 * Marks product item stubs returned by AddOrderProductItem, usable as modifier parents.
 */
namespace Brarovo.Front.Api.Editors.Stubs
{
    public interface IOrderProductItemStub : IOrderItemStub
    {
    }
}
