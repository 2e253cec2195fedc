namespace Brarovo.Framework.Common.CardProcessor
{
	/// <summary>
	/// Данные карты.
	/// </summary>
	public interface ICardInfo
	{
	}
}
