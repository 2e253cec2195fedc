namespace Brarovo.Front.Api.Data.View
{
    /// <summary>
    /// Результат ввода.
    /// </summary>
    public interface IInputResult
    {
    }
}
