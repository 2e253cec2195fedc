/*
 * xUnit tests fix how AlphanumStringComparer orders strings. Runs of digits compare by numeric
 * value, and a digit run against a letter run compares as plain text. Strings whose runs are all
 * equal compare by length, and null or non-string arguments count as equal.
 */
using Brarovo.Framework.Src.Common;
using Xunit;

namespace Brarovo.Tests.Framework
{
    public class AlphanumStringComparerTests
    {
        private readonly AlphanumStringComparer _comparer = new AlphanumStringComparer();

        [Fact]
        public void DigitRunsCompareByValue()
        {
            Assert.True(_comparer.Compare("a2", "a10") < 0);
            Assert.True(_comparer.Compare("file10", "file9") > 0);
            // The first digit run has twenty digits, more than a long can hold, so this case
            // requires digit runs to be compared beyond Int64 range.
            Assert.True(_comparer.Compare("order 12345678901234567890", "order 99999999999") > 0);
        }

        [Fact]
        public void DigitRunAgainstLetterRunComparesAsText()
        {
            Assert.Equal("1".CompareTo("a"), System.Math.Sign(_comparer.Compare("x1", "xa")));
        }

        [Fact]
        public void EqualRunsPutTheShorterStringFirst()
        {
            Assert.True(_comparer.Compare("a1", "a01") < 0);
            Assert.Equal(0, _comparer.Compare("abc", "abc"));
        }

        [Fact]
        public void NullOrNonStringComparesAsEqual()
        {
            Assert.Equal(0, _comparer.Compare(null, "a"));
            Assert.Equal(0, ((System.Collections.IComparer)_comparer).Compare("a", 5));
        }
    }
}
