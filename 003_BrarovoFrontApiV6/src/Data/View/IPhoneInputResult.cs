using System.Runtime.Serialization;

namespace Brarovo.Front.Api.Data.View
{
	/// <summary>
	/// Интерфейс результата ввода телефонного номера.
	/// </summary>
	public interface IPhoneInputResult : IInputResult, ISerializable
	{
		/// <summary>
		/// Телефонный номер.
		/// </summary>
		string PhoneNumber { get; }
	}
}
