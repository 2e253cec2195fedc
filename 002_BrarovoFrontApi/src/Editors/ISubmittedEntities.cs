using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Editors.Stubs;

namespace Brarovo.Front.Api.Editors
{
    /// <summary>
    /// Сущности, созданные сессией редактирования.
    /// </summary>
    public interface ISubmittedEntities
    {
        IOrder Get(INewOrderStub order);
    }
}
