/*
 * Defines a fixed set of currencies and their bonus counterparts as shared static instances, and
 * looks them up by ISO name. Each regular currency is indexed in one dictionary, and each bonus
 * currency in a second dictionary. A third dictionary maps a regular ISO name to its bonus ISO
 * name, so a bonus lookup always goes through the regular name first. Lookups use the default
 * case-sensitive string comparison, so "rub" does not match "RUB".
 */
using System.Linq;

namespace Brarovo.Framework.Common.Currency
{
	/// <summary>
	/// Валюта заведения
	/// </summary>
	public static class BraratroNetCurrencyHelper
	{
		#region private static comonents

		/// <summary>
		/// Валюта системы (Рубли)
		/// </summary>
		public static readonly ICurrency DefaultCurrency = new SimpleCurrencyImpl
		{
			IsoName = "RUB",
			CentName = "коп.",
			ShortName = "руб.",
			ShortNameForGui = "р.",
			ShowCurrency = true,
			ShowCurrencyAfterSum = true,
			ShowFractionalPart = true
		};
		/// <summary>
		/// With ShowFractionalPart false, dong amounts are meant to be shown without fractional
		/// digits, unlike RUB, UAH, KZT, MDL, EUR and AZN.
		/// </summary>
		private static readonly ICurrency VietnameseDong = new SimpleCurrencyImpl
		{
			IsoName = "VND",
			CentName = "xu",
			ShortName = "Đồng",
			ShortNameForGui = "Đồng",
			ShowCurrency = true,
			ShowCurrencyAfterSum = true,
			ShowFractionalPart = false
		};
		private static readonly ICurrency UkrainianHryvnia = new SimpleCurrencyImpl
		{
			IsoName = "UAH",
			CentName = "коп.",
			ShortName = "грн.",
			ShortNameForGui = "грн.",
			ShowCurrency = true,
			ShowCurrencyAfterSum = true,
			ShowFractionalPart = true
		};
		private static readonly ICurrency KazakhstaniTenge = new SimpleCurrencyImpl
		{
			IsoName = "KZT",
			CentName = "tïın",
			ShortName = "kzt",
			ShortNameForGui = "kzt",
			ShowCurrency = true,
			ShowCurrencyAfterSum = true,
			ShowFractionalPart = true
		};
		private static readonly ICurrency MoldovanLeu = new SimpleCurrencyImpl
		{
			IsoName = "MDL",
			CentName = "bani",
			ShortName = "л.",
			ShortNameForGui = "л.",
			ShowCurrency = true,
			ShowCurrencyAfterSum = true,
			ShowFractionalPart = true
		};
		/// <summary>
		/// CentName is never set here, so it stays null for BYR; code that reads CentName must
		/// allow for that.
		/// </summary>
		private static readonly ICurrency BelarusianRuble = new SimpleCurrencyImpl
		{
			IsoName = "BYR",
			ShortName = "бел. руб.",
			ShortNameForGui = "бел. руб.",
			ShowCurrency = true,
			ShowCurrencyAfterSum = true,
			ShowFractionalPart = false
		};
        private static readonly ICurrency Euro = new SimpleCurrencyImpl
        {
            IsoName = "EUR",
            CentName = "cent",
            ShortName = "euro",
            ShortNameForGui = "euro",
            ShowCurrency = true,
            ShowCurrencyAfterSum = true,
            ShowFractionalPart = true
        };


        private static readonly ICurrency Azn = new SimpleCurrencyImpl
        {
            IsoName = "AZN",
            CentName = "qep",
            ShortName = "azn",
            ShortNameForGui = "azn",
            ShowCurrency = true,
            ShowCurrencyAfterSum = true,
            ShowFractionalPart = true
        };

		/// <summary>
		/// Its IsoName differs from RUB's, so the mapping below turns "RUB" into "RUBIIKONET"
		/// before the bonus lookup.
		/// </summary>
		public static readonly ICurrency DefaultBonusCurrency = new SimpleCurrencyImpl
		{
			IsoName = "RUBIIKONET",
			CentName = "коп.",
			ShortName = "руб. Platius",
			ShortNameForGui = "р. Platius",
			ShowCurrency = true,
			ShowCurrencyAfterSum = true,
			ShowFractionalPart = true
		};
		/// <summary>
		/// It shares the IsoName "VND" with the regular dong; that only works because regular and
		/// bonus currencies live in separate dictionaries.
		/// </summary>
		private static readonly ICurrency VietnameseBonusDong = new SimpleCurrencyImpl
		{
			IsoName = "VND",
			CentName = "xu",
			ShortName = "thưởng",
			ShortNameForGui = "thưởng",
			ShowCurrency = true,
			ShowCurrencyAfterSum = true,
			ShowFractionalPart = false
		};
		private static readonly ICurrency UkrainianBonusHryvnia = new SimpleCurrencyImpl
		{
			IsoName = "UAHIIKONET",
			CentName = "коп.",
			ShortName = "грн. braratro.NET",
			ShortNameForGui = "грн. braratro.NET",
			ShowCurrency = true,
			ShowCurrencyAfterSum = true,
			ShowFractionalPart = true
		};
		private static readonly ICurrency KazakhstaniBonusTenge = new SimpleCurrencyImpl
		{
			IsoName = "KZT",
			CentName = "tïın",
			ShortName = "kzt",
			ShortNameForGui = "kzt",
			ShowCurrency = true,
			ShowCurrencyAfterSum = true,
			ShowFractionalPart = true
		};
		private static readonly ICurrency MoldovanBonusLeu = new SimpleCurrencyImpl
		{
			IsoName = "MDL",
			CentName = "bani",
			ShortName = "л.",
			ShortNameForGui = "л.",
			ShowCurrency = true,
			ShowCurrencyAfterSum = true,
			ShowFractionalPart = true
		};
		private static readonly ICurrency BelarusianBonusRuble = new SimpleCurrencyImpl
		{
			IsoName = "BYR",
			ShortName = "бел. руб.",
			ShortNameForGui = "бел. руб.",
			ShowCurrency = true,
			ShowCurrencyAfterSum = true,
			ShowFractionalPart = false
		};
        private static readonly ICurrency EuroBonus = new SimpleCurrencyImpl
        {
            IsoName = "EUR",
            CentName = "cent",
            ShortName = "euro",
            ShortNameForGui = "euro",
            ShowCurrency = true,
            ShowCurrencyAfterSum = true,
            ShowFractionalPart = true
        };
        private static readonly ICurrency AznBonus = new SimpleCurrencyImpl
        {
            IsoName = "AZN",
            CentName = "qep",
            ShortName = "azn",
            ShortNameForGui = "azn",
            ShowCurrency = true,
            ShowCurrencyAfterSum = true,
            ShowFractionalPart = true
        };

		/// <summary>
		/// A plain property bag. Instances are shared and stay mutable after startup, so changing a
		/// property on a returned instance changes it for every caller.
		/// </summary>
		internal sealed class SimpleCurrencyImpl : ICurrency
		{
			public string IsoName { get; set; }
			public string ShortNameForGui { get; set; }
			public string ShortName { get; set; }
			public string CentName { get; set; }
			public bool ShowFractionalPart { get; set; }
			public bool ShowCurrency { get; set; }
			public bool ShowCurrencyAfterSum { get; set; }
			/// <summary>
			/// None of the definitions in this class set Denominations, MinimumDenomination or
			/// Code, so they stay null, zero and null.
			/// </summary>
			public System.Collections.Generic.List<int> Denominations { get; set; }
			public decimal MinimumDenomination { get; set; }
			public string Code { get; set; }
		}

		/// <summary>
		/// Static fields are initialized in textual order, so this dictionary must stay below the
		/// currency fields it reads. Moved above them, it would hit null references while the type
		/// initializes. A repeated key would make the type fail to initialize.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<string, ICurrency> availableCurrencies = new System.Collections.Generic.Dictionary<string, ICurrency>
        {
            { DefaultCurrency.IsoName, DefaultCurrency },
            { VietnameseDong.IsoName, VietnameseDong },
            { UkrainianHryvnia.IsoName, UkrainianHryvnia },
            { KazakhstaniTenge.IsoName, KazakhstaniTenge },
            { MoldovanLeu.IsoName, MoldovanLeu },
            { BelarusianRuble.IsoName, BelarusianRuble },
            {Euro.IsoName, Euro},
            {Azn.IsoName, Azn}
        };


		private static readonly System.Collections.Generic.Dictionary<string, ICurrency> availableBonusCurrencies = new System.Collections.Generic.Dictionary<string, ICurrency>
		{ 
			{ DefaultBonusCurrency.IsoName, DefaultBonusCurrency },
			{ VietnameseBonusDong.IsoName, VietnameseBonusDong },
			{ UkrainianBonusHryvnia.IsoName, UkrainianBonusHryvnia },
			{ KazakhstaniBonusTenge.IsoName, KazakhstaniBonusTenge },
			{ MoldovanBonusLeu.IsoName, MoldovanBonusLeu },
			{ BelarusianBonusRuble.IsoName, BelarusianBonusRuble },
			{ EuroBonus.IsoName, EuroBonus},
			{ AznBonus.IsoName, AznBonus}
		};

		/// <summary>
		/// Each key must also exist in availableCurrencies, and each value must be a key in
		/// availableBonusCurrencies, for GetBonusCurrencyByCurrencyIsoName to succeed.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<string, string> currenciesToBonusCurrenciesMapping = new System.Collections.Generic.Dictionary<string, string>
		{ 
			{ DefaultCurrency.IsoName, DefaultBonusCurrency.IsoName },
			{ VietnameseDong.IsoName, VietnameseBonusDong.IsoName },
			{ UkrainianHryvnia.IsoName, UkrainianBonusHryvnia.IsoName },
			{ KazakhstaniTenge.IsoName, KazakhstaniBonusTenge.IsoName },
			{ MoldovanLeu.IsoName, MoldovanBonusLeu.IsoName },
			{ BelarusianRuble.IsoName, BelarusianBonusRuble.IsoName },
			{ Euro.IsoName, EuroBonus.IsoName},
			{ Azn.IsoName, AznBonus.IsoName}
		};

		#endregion

		#region Public static methods

		/// <summary>
		/// Builds a new array on each call, but its elements are the shared static instances.
		/// </summary>
		public static ICurrency[] GetAvailableCurrencies()
		{
			return availableCurrencies.Values.ToArray();
		}
		/// <summary>
		/// A missing key throws KeyNotFoundException, and null throws ArgumentNullException.
		/// </summary>
		public static ICurrency GetCurrencyByIsoName(string isoName) // при отсутствии валюты - ошибка
		{
			return availableCurrencies[isoName];
		}
		public static ICurrency GetCurrencyByIsoNameOrDefault(string isoName)   // при отсутствии валюты - рубли
		{
			// Null, empty or unknown names (including a case mismatch such as "eur") fall back to
			// rubles and never throw.
			if (string.IsNullOrEmpty(isoName) || !availableCurrencies.ContainsKey(isoName))
				return DefaultCurrency;

			return GetCurrencyByIsoName(isoName);
		}

	    public static ICurrency GetBonusCurrencyByCurrencyIsoName(string isoName) // при отсутствии валюты - ошибка
	    {
			// Uses two lookups. For example, "RUB" maps to "RUBIIKONET", which gives
			// DefaultBonusCurrency, while "EUR" maps to "EUR" in the bonus dictionary, which gives
			// EuroBonus. An unknown name throws KeyNotFoundException.
			return availableBonusCurrencies[currenciesToBonusCurrenciesMapping[isoName]];
	    }

	    #endregion
	}

}
