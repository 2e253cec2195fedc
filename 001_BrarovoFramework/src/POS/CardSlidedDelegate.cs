using System.Collections.Generic;

namespace Brarovo.Framework.POS
{
    /// <summary>
    /// Делегат события провезения карты.
    /// 
    /// В tracks передается список из трех строк по числу дорожек магнитной полосы.
    /// 
    /// Чтится стандарт ISO/IEC 7810 http://en.wikipedia.org/wiki/ISO/IEC_7810
    /// </summary>
    /// <param name="tracks">Список дорожек (по одной строке на каждую дорожку).</param>
    public delegate void CardSlidedDelegate(List<string> tracks);
}
