using System.Runtime.Serialization;

namespace Brarovo.Front.Api.Data.View
{
	/// <summary>
	/// Интерфейс результата ввода номера.
	/// </summary>
	public interface INumericStringInputResult : IInputResult, ISerializable
	{
		/// <summary>
		/// Введённый номер.
		/// </summary>
		string NumericString { get; }
	}
}
