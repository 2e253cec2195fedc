using System.Runtime.Serialization;

namespace Brarovo.Front.Api.Data.View
{
	/// <summary>
	/// Интерфейс результата ввода номера карты.
	/// </summary>
	public interface ICardInputResult : IInputResult, ISerializable
	{
		/// <summary>
		/// Полный трек карты (без символов начала и конца трека).
		/// </summary>
		string FullCardTrack { get; }

		/// <summary>
		/// Трек 1 карты (без символов начала и конца трека).
		/// </summary>
		string Track1 { get; }

		/// <summary>
		/// Трек 2 карты (без символов начала и конца трека).
		/// </summary>
		string Track2 { get; }

		/// <summary>
		/// Трек 3 карты (без символов начала и конца трека).
		/// </summary>
		string Track3 { get; }
	}
}
