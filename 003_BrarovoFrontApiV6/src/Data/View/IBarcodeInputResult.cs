using System.Runtime.Serialization;

namespace Brarovo.Front.Api.Data.View
{
	/// <summary>
	/// Интерфейс результата ввода данных, полученных со штрих кода.
	/// </summary>
	public interface IBarcodeInputResult : IInputResult, ISerializable
	{
		/// <summary>
		/// Текст штрих кода.
		/// </summary>
		string Barcode { get; }
	}
}
