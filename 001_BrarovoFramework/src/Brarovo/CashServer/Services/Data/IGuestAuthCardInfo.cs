using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Виртуальная карта, по которой некоторые гости выполняют идентификацию для последующей оплаты картой на определённую сумму.
    /// </summary>
    public interface IGuestAuthCardInfo : ICardInfo
    {
        /// <summary>
        /// Track карты.
        /// </summary>
        string Track
        {
            get;
        }

        /// <summary>
        /// Владелец карты.
        /// </summary>
        string Owner
        {
            get;
        }

        /// <summary>
        /// Лимит по платежам на данной карте.
        /// Null в случае неограниченного лимита.
        /// </summary>
        decimal? PaymentsLimit
        {
            // Amounts paid with this card are held against this limit.
            get;
        }
    }
}
