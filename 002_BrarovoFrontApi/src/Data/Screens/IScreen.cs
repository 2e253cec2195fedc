namespace Brarovo.Front.Api.Data.Screens
{
    /// <summary>
    /// Экран фронта.
    /// </summary>
    public interface IScreen
    {
    }
}
