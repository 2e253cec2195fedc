/*
 * Describes a user exposing only a name and an insurance number.
 */
namespace Brarovo.Front.Api.Data.Security
{
    /// <summary>
    /// Пользователь.
    /// </summary>
    public interface IUser
    {
        string Name { get; }
        string InsuranceNumber { get; }
    }
}
