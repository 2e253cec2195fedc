namespace Brarovo.Front.Api.Editors.Stubs
{
    /// <summary>
    /// Позиция заказа в сессии редактирования, к которой добавляются модификаторы.
    /// </summary>
    public interface IOrderItemStub
    {
    }
}
