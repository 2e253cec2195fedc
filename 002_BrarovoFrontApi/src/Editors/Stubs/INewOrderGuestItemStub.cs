namespace Brarovo.Front.Api.Editors.Stubs
{
    /// <summary>
    /// Гость нового заказа.
    /// </summary>
    public interface INewOrderGuestItemStub
    {
    }
}
