using System;

namespace Brarovo.Framework.Common.Currency
{
	/// <summary>
	/// Денежные суммы в тексте, в валюте системы.
	/// </summary>
	public static class CurrencyHelper
	{
		/// <summary>
		/// Форматирует сумму. Параметр, не заданный явно, берётся из настроек валюты системы.
		/// </summary>
		/// <param name="value">Сумма.</param>
		/// <param name="requireFractionalPart">Показывать дробную часть; иначе сумма округляется до целых.</param>
		/// <param name="showCurrency">Показывать обозначение валюты.</param>
		public static string MoneyToString(decimal value, bool? requireFractionalPart = null, bool? showCurrency = null)
		{
			ICurrency currency = BraratroNetCurrencyHelper.DefaultCurrency;
			string number = (requireFractionalPart ?? currency.ShowFractionalPart)
				? value.ToString("N2")
				: Math.Round(value, MidpointRounding.AwayFromZero).ToString("N0");
			if (!(showCurrency ?? currency.ShowCurrency))
			{
				return number;
			}
			return currency.ShowCurrencyAfterSum
				? number + " " + currency.ShortNameForGui
				: currency.ShortNameForGui + " " + number;
		}
	}
}
