namespace Brarovo.Front.Api.Data.Screens
{
    /// <summary>
    /// Экран редактирования заказа.
    /// </summary>
    public interface IOrderEditScreen : IScreen
    {
    }
}
