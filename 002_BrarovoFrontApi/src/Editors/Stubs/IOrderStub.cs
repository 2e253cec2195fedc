namespace Brarovo.Front.Api.Editors.Stubs
{
    /// <summary>
    /// Ссылка на заказ в сессии редактирования.
    /// </summary>
    public interface IOrderStub
    {
    }
}
