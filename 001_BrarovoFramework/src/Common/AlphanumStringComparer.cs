/*
 * Orders strings in natural order: each string is split into alternating runs of digits and
 * non-digits, and runs at the same position are compared pairwise until one differs. Two digit
 * runs compare by numeric value, so "file9" sorts before "file10", and any other pair compares as
 * text. Both Compare overloads delegate to the static CompareStrings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;

namespace Brarovo.Framework.Src.Common
{
    /// <summary>
    /// Класс сравнивания строк, в том числе и строк содержащих цифры.
    /// </summary>
    public class AlphanumStringComparer : IComparer, IComparer<string>
    {
        /// <summary>
        /// Сравнивает x и y.
        /// </summary>
        /// <returns>
        /// x &lt; y: меньше 0
        /// x == y: 0
        /// x &gt; y: больше 0
        /// </returns>
        public static int CompareStrings(object x, object y)
        {
            // A null or non-string argument on either side makes the pair compare as equal (0).
            string sx = x as string;
            if (sx == null)
            {
                return 0;
            }

            string sy = y as string;
            if (sy == null)
            {
                return 0;
            }

            int lenX = sx.Length;
            int lenY = sy.Length;
            int xIter = 0;
            int yIter = 0;

            // Each pass takes one run from each string, and the loop stops as soon as either
            // string is used up.
            while (xIter < lenX && yIter < lenY)
            {
                char chx = sx[xIter];
                char chy = sy[yIter];
                // The buffers are sized to the whole string because one run can span all of it.
                char[] spaceX = new char[lenX];
                int xChars = 0;
                char[] spaceY = new char[lenY];
                int yChars = 0;

                // A run keeps taking characters while their digit-ness matches its first
                // character, and xIter is left on the first character of the next run.
                do
                {
                    spaceX[xChars++] = chx;
                    xIter++;

                    if (xIter >= lenX)
                    {
                        break;
                    }

                    chx = sx[xIter];
                } while (char.IsDigit(chx) == char.IsDigit(spaceX[0]));

                do
                {
                    spaceY[yChars++] = chy;
                    yIter++;

                    if (yIter >= lenY)
                    {
                        break;
                    }

                    chy = sy[yIter];
                } while (char.IsDigit(chy) == char.IsDigit(spaceY[0]));

                string str1 = new string(spaceX);
                string str2 = new string(spaceY);
                int result;

                // When only one of the two runs is digits, both fall through to text comparison.
                if (char.IsDigit(spaceX[0]) && char.IsDigit(spaceY[0]))
                {
                    // Digit runs compare by value, whatever their length.
                    BigInteger thisNumericChunk = BigInteger.Parse(str1);
                    BigInteger thatNumericChunk = BigInteger.Parse(str2);
                    result = thisNumericChunk.CompareTo(thatNumericChunk);
                }
                else
                {
                    // string.CompareTo is culture-sensitive.
                    result = str1.CompareTo(str2);
                }

                if (result != 0)
                {
                    return result;
                }
            }

            // If every compared run is equal, the longer input sorts later: "a01" against "a1"
            // gives 3 - 2 = 1.
            return lenX - lenY;
        }

        #region IComparer Members

        public int Compare(object x, object y)
        {
            return CompareStrings(x, y);
        }

        #endregion

        #region IComparer<string> Members

        public int Compare(string x, string y)
        {
            return CompareStrings(x, y);
        }

        #endregion
    }
}
