using System.Runtime.Serialization;

namespace Brarovo.Front.Api.Data.View
{
	/// <summary>
	/// Интерфейс результата номерного ввода.
	/// </summary>
	public interface INumberInputResult : IInputResult, ISerializable
	{
		/// <summary>
		/// Введённое число.
		/// </summary>
		int Number { get; }
	}
}
