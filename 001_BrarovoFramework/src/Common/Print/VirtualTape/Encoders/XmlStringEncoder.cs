using System.Collections.Generic;
using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.VirtualTape.Encoders
{
    /// <summary>
    /// Encodes a document to a string.
    /// Does not add a terminator character.
    /// </summary>
    public class XmlStringEncoder
    {
        /// <summary>
        /// Lazy iterator: ToString runs only when the sequence is enumerated, once per enumeration.
        /// </summary>
        public IEnumerable<string> Encode(XElement document)
        {
            // Yields one string with the whole element serialized, indented by LINQ to XML's
            // default formatting.
            yield return document.ToString();
        }
    }
}
