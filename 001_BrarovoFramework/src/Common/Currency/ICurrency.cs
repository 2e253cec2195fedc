namespace Brarovo.Framework.Common.Currency
{
	/// <summary>
	/// Валюта.
	/// </summary>
	public interface ICurrency
	{
		/// <summary>
		/// Код валюты по ISO 4217.
		/// </summary>
		string IsoName { get; }

		/// <summary>
		/// Обозначение валюты в интерфейсе.
		/// </summary>
		string ShortNameForGui { get; }

		/// <summary>
		/// Показывать ли дробную часть сумм.
		/// </summary>
		bool ShowFractionalPart { get; }

		/// <summary>
		/// Показывать ли обозначение валюты.
		/// </summary>
		bool ShowCurrency { get; }

		/// <summary>
		/// Обозначение валюты ставится после суммы.
		/// </summary>
		bool ShowCurrencyAfterSum { get; }
	}
}
