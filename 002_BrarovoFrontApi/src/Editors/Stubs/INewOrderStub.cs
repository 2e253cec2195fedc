namespace Brarovo.Front.Api.Editors.Stubs
{
    /// <summary>
    /// Заказ, созданный в сессии редактирования.
    /// </summary>
    public interface INewOrderStub : IOrderStub
    {
    }
}
