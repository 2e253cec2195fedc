/*
 * Groups DateTime and DayOfWeek helpers. One set numbers weekdays with Monday as 0 and orders or
 * names days by the current UI culture's first day of week. Another set clamps dates, converts to
 * Unix seconds, computes ages and carries dates across years. Others return week and month bounds
 * and pick a plural form of "day" from resources. GetDaysNames depends on GetWeekDays for its
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;

namespace Brarovo.Framework.Common
{
    public static class DateTimeUtils
    {
        public static IDictionary<DayOfWeek, string> GetDaysNames()
        {
            // Keys are added in GetWeekDays order, and each value is the current UI culture's name
            // for that day.
            return GetWeekDays().ToDictionary(dayOfWeek => dayOfWeek, CultureInfo.CurrentUICulture.DateTimeFormat.GetDayName);
        }

        /// <summary>
        /// Uses a fixed Monday-first numbering from 0 to 6 that ignores culture, and is the inverse
        /// of GetDayOfWeek. A value outside the enum, cast from an int, falls to the default case
        /// and maps to 0, the same as Monday.
        /// </summary>
        public static int GetDayOfWeekNumber(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    return 0;
                case DayOfWeek.Tuesday:
                    return 1;
                case DayOfWeek.Wednesday:
                    return 2;
                case DayOfWeek.Thursday:
                    return 3;
                case DayOfWeek.Friday:
                    return 4;
                case DayOfWeek.Saturday:
                    return 5;
                case DayOfWeek.Sunday:
                    return 6;
                default:
                    return 0;
            }
        }

        public static DayOfWeek GetDayOfWeek(int weekDayNumber)
        {
            switch (weekDayNumber)
            {
                case 0:
                    return DayOfWeek.Monday;
                case 1:
                    return DayOfWeek.Tuesday;
                case 2:
                    return DayOfWeek.Wednesday;
                case 3:
                    return DayOfWeek.Thursday;
                case 4:
                    return DayOfWeek.Friday;
                case 5:
                    return DayOfWeek.Saturday;
                case 6:
                    return DayOfWeek.Sunday;
                default:
                    // Only 0 through 6 are valid, so anything else throws rather than wrapping
                    // around.
                    throw new ArgumentOutOfRangeException("weekDayNumber", weekDayNumber, "weekDayNumber must be value between 0 and 6");
            }
        }

        public static DateTime Min(this DateTime d1, DateTime d2)
        {
            return d1 < d2 ? d1 : d2;
        }

        public static DateTime Max(this DateTime d1, DateTime d2)
        {
            return d1 > d2 ? d1 : d2;
        }

        public static DateTime MinMax(this DateTime d, DateTime min, DateTime max)
        {
            // Clamps d by capping it at max first, then raising it to min. For example, with min 1
            // Jan and max 10 Jan, 15 Jan gives 10 Jan. If min is later than max, min wins, because
            // it is applied last.
            return d.Min(max).Max(min);
        }

        private static readonly DateTime unixBaseTime = new DateTime(1970, 1, 1);

        public static long ToUnixTime(this DateTime utcDateTime)
        {
            // Subtract ignores DateTimeKind, so the caller must pass a UTC value. The cast
            // truncates toward zero, so 1.9 seconds becomes 1.
            return (long)utcDateTime.Subtract(unixBaseTime).TotalSeconds;
        }

        /// <summary>
        /// Возвращает форму слова «день», согласованную с заданным количеством дней.
        /// </summary>
        /// <param name="days">Количество дней.</param>
        /// <returns>Форма слова «день».</returns>
        public static string GetStringRepresentationOfDaysCount(int days)
        {
            // Numbers whose last two digits fall between 10 and 20 take form 3 regardless of the
            // last digit. For example, 11 gives form 3, 21 gives form 1, 23 gives form 2 and 25
            // gives form 3.
            int lastTwoDigits = days % 100;
            if (lastTwoDigits >= 10 && lastTwoDigits <= 20)
                return Properties.Resources.DayForm3;
            int n = days % 10;
            if ((n == 0) || (n > 4))
                return Properties.Resources.DayForm3;
            if (n == 1)
                return Properties.Resources.DayForm1;
            return Properties.Resources.DayForm2;
        }

        public static int GetAgeForNow(this DateTime birthday)
        {
            DateTime today = DateTime.Today;
            int age = today.Year - birthday.Year;
            // Subtracts a year if this year's birthday is still ahead. For example, born 15 Jun
            // 2000 and checked on 14 Jun 2024, the difference of 24 becomes 23. A future birthday
            // would give a negative age, which is clamped to 0.
            if (birthday.AddYears(age) > today)
                age--;

            return age >= 0 ? age : 0;
        }

        public static bool IsLeapDate(this DateTime date)
        {
            return date.Month == 2 && date.Day == 29;
        }

        public static DateTime GetForYear(this DateTime date, int year)
        {
            // If 29 Feb is moved to a non-leap year, it becomes 28 Feb so the constructor does not
            // throw. The time of day is dropped.
            if (date.IsLeapDate() && !DateTime.IsLeapYear(year))
                date = date.AddDays(-1);
            return new DateTime(year, date.Month, date.Day);
        }

        public static DateTime FirstDayOfWeek(this DateTime day)
        {
            // Steps back to the culture's first day of week. With Monday first, a Sunday gives 1 -
            // 0 = 1, which becomes -6 and lands on the previous Monday. The result is set to
            // midnight.
            var dayDif = (int)CultureInfo.CurrentUICulture.DateTimeFormat.FirstDayOfWeek - (int)day.DayOfWeek;
            if (dayDif > 0)
                dayDif -= 7;
            return day.AddDays(dayDif).Date;
        }

        public static DateTime LastDayOfWeek(this DateTime day)
        {
            var firstDay = FirstDayOfWeek(day);
            // Returns the last whole second of the week, 23:59:59 on the sixth day after the
            // first.
            return firstDay.AddDays(7).AddSeconds(-1);
        }

        public static DateTime FirstDayOfMonth(this DateTime day)
        {
            return new DateTime(day.Year, day.Month, 1);
        }

        public static DateTime LastDayOfMonth(this DateTime day)
        {
            // Returns 23:59:59 on the month's last day, found by going one second back from the
            // next month's start.
            return new DateTime(day.Year, day.Month, 1).AddMonths(1).AddSeconds(-1);
        }

        public static IEnumerable<DayOfWeek> GetWeekDays()
        {
            List<DayOfWeek> correctList = new List<DayOfWeek>();
            bool passPointFlag = false;
            List<DayOfWeek> tempList = new List<DayOfWeek>();
            // Days from the culture's first day onward are added in the order EnumUtils yields
            // them, and the earlier days are appended after them, so the result rotates to start
            // at the first day.
            foreach (DayOfWeek day in EnumUtils.GetValues<DayOfWeek>())
            {
                if (day == CultureInfo.CurrentUICulture.DateTimeFormat.FirstDayOfWeek)
                    passPointFlag = true;
                if (passPointFlag)
                    correctList.Add(day);
                else
                    tempList.Add(day);
            }
            correctList.AddRange(tempList);
            return correctList;
        }
    }
}
