using System;

namespace Brarovo.Framework.Common.Search
{
    /// <summary>
    /// Режим поиска.
    /// </summary>
    [Flags]
    public enum SearcherMode
    {
        /// <summary>
        /// Исключить строковые параметры в случае задействования числового поиска.
        /// </summary>
        IgnoreStringPropertiesOnDecimalSearch = 1
    }
}
