using System.Xml.Linq;

namespace Brarovo.Front.Api.Data.Cheques
{
    /// <summary>
    /// Дополнение кассового чека.
    /// </summary>
    public class CashCheque
    {
        /// <summary>
        /// Документ, печатаемый после чека.
        /// </summary>
        public XElement AfterCheque { get; set; }
    }
}
