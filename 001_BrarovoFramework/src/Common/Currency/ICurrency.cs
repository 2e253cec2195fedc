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
	}
}
