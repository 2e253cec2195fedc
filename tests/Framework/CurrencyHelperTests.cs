/*
 * An xUnit theory formats 1234.5 with CurrencyHelper.MoneyToString for every pairing of its two
 * nullable flags. A null flag acts as true, a false fraction flag rounds to 1,235, and a false
 * currency flag drops the rouble sign.
 */
using System.Globalization;
using System.Threading;
using Brarovo.Framework.Common.Currency;
using Xunit;

namespace Brarovo.Tests.Framework
{
    public class CurrencyHelperTests
    {
        // One case for each MoneyDisplayFormat of DecimalToMoneyConverter, in its order; the rouble
        // shows its fractional part and its sign after the sum.
        [Theory]
        [InlineData(null, null, "1,234.50 р.")]
        [InlineData(null, true, "1,234.50 р.")]
        [InlineData(null, false, "1,234.50")]
        [InlineData(true, null, "1,234.50 р.")]
        [InlineData(false, null, "1,235 р.")]
        [InlineData(true, true, "1,234.50 р.")]
        [InlineData(false, true, "1,235 р.")]
        [InlineData(true, false, "1,234.50")]
        [InlineData(false, false, "1,235")]
        public void MoneyIsWrittenInEachDisplayFormat(bool? requireFractionalPart, bool? showCurrency, string expected)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // The invariant culture makes the separators a comma and a dot on any machine, and
                // the finally block restores the thread's culture for later tests.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                Assert.Equal(expected, CurrencyHelper.MoneyToString(1234.5m, requireFractionalPart, showCurrency));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
