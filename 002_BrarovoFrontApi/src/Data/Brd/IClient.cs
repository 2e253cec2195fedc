/*
 * Delivery client's name, surname and card number, all read-only strings.
 */
namespace Brarovo.Front.Api.Data.Brd
{
    /// <summary>
    /// Клиент доставки.
    /// </summary>
    public interface IClient
    {
        string Name { get; }
        string Surname { get; }
        string CardNumber { get; }
    }
}
