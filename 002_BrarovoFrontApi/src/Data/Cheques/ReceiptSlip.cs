using System.Xml.Linq;

namespace Brarovo.Front.Api.Data.Cheques
{
    /// <summary>
    /// Слип для печати на принтере чеков.
    /// </summary>
    public class ReceiptSlip
    {
        public XElement Doc { get; set; }
    }
}
