using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>
    /// Тег печатного документа: QR-код с указанным текстом.
    /// </summary>
    public class QRCode : XElement
    {
        public QRCode(string text) : base("qrcode", text)
        {
        }
    }
}
