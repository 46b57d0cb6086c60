/*
 * Converts between DateTime, TimeSpan or display strings and the compact numeric texts "yyyyMMdd",
 * "yyyyMMddHHmmss" and "HHmmss". Parsers pick the layout by string length and slice fixed
 * positions. When the text is the wrong length or not a valid date they return null, a placeholder
 * message or a fallback time. Formatters write the same layouts with the invariant culture, and
 * DateTimeStringConvert chains the date and time parsers, falling back to the current time.
 */
using System;
using System.Globalization;

namespace Work
{
    public static class DateTimeExtensions
    {
        public static string ToFullDateString(this string date)
        {
            // Only the eight-character form is accepted, and date must not be null since Length is
            // read first; e.g. "20240315" splits into year 2024, month 03, day 15 and prints in
            // the current culture's long date pattern.
            if (date.Length != 8)  // dati incompleti
                return null;
            string day = date.Substring(6, 2);
            string month = date.Substring(4, 2);
            string year = date.Substring(0, 4);
            // Non-digit text or an impossible date such as month 13 lands in the catch and gives
            // the placeholder message, not null.
            try
            {
                return new DateTime(int.Parse(year), int.Parse(month), int.Parse(day)).ToString("D");    
            }
            catch (Exception)
            {
                return "data sconosciuta :-(";
            }      
        }

        public static string ToDateString(this string date)
        {
            // Same slicing as ToFullDateString but with the current culture's short date pattern.
            if (date.Length != 8)  // dati incompleti
                return null;
            string day = date.Substring(6, 2);
            string month = date.Substring(4, 2);
            string year = date.Substring(0, 4);
            try
            {
                return new DateTime(int.Parse(year), int.Parse(month), int.Parse(day)).ToString("d", CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                return "data sconosciuta :-(";
            }
        }

        public static DateTime? ToDate(this string date)
        {
            if (date == null) // no date
                return null;
            // Accepts a date alone or a date plus time; e.g. "20240315093000" reads 09:30:00 from
            // positions 8, 10 and 12, while an eight-character date stays at midnight.
            if (date.Length != 8 && date.Length != 14)  // dati incompleti
                return null;
            string day = date.Substring(6, 2);
            string month = date.Substring(4, 2);
            string year = date.Substring(0, 4);
            int hh = 0;
            int mm = 0;
            int ss = 0;
            try
            {
                if (date.Length == 14)
                {
                    hh = int.Parse(date.Substring(8, 2), CultureInfo.InvariantCulture);
                    mm = int.Parse(date.Substring(10, 2), CultureInfo.InvariantCulture);
                    ss = int.Parse(date.Substring(12, 2), CultureInfo.InvariantCulture);
                }
                return new DateTime(int.Parse(year, CultureInfo.InvariantCulture), int.Parse(month, CultureInfo.InvariantCulture), int.Parse(day, CultureInfo.InvariantCulture), hh, mm, ss);
            }
            catch (Exception)
            {
                // Unlike the display methods, a bad date gives null so callers can test for it.
                return null;
            }
        }

        public static TimeSpan? ToTime(this string date)
        {
            if (date == null) // no date
                return null;
            // Length decides the layout: six characters are HHmmss, five are Hmmss with a
            // one-digit hour ("93000" is 9:30:00), and four are HHmm with zero seconds.
            if (date.Length == 6)
            {
                try
                {
                    int ss = int.Parse(date.Substring(4, 2), CultureInfo.InvariantCulture);
                    int mm = int.Parse(date.Substring(2, 2), CultureInfo.InvariantCulture);
                    int hh = int.Parse(date.Substring(0, 2), CultureInfo.InvariantCulture);
                    return new TimeSpan(hh, mm, ss);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else if (date.Length == 5)
            {
                try
                {
                    int ss = int.Parse(date.Substring(3, 2), CultureInfo.InvariantCulture);
                    int mm = int.Parse(date.Substring(1, 2), CultureInfo.InvariantCulture);
                    int hh = int.Parse(date.Substring(0, 1), CultureInfo.InvariantCulture);
                    return new TimeSpan(hh, mm, ss);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else if (date.Length == 4)
            {
                try
                {
                    int mm = int.Parse(date.Substring(2, 2), CultureInfo.InvariantCulture);
                    int hh = int.Parse(date.Substring(0, 2), CultureInfo.InvariantCulture);
                    return new TimeSpan(hh, mm, 0);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                // "0" is read as midnight; every other length gives null.
                if (date.Equals("0"))
                {
                    return TimeSpan.Zero;
                }
                return null; // dati incompleti
            }
           
        }

        public static TimeSpan FromhhmmToTimespan(string hour, string minute)
        {
            // int.Parse uses the current culture here, unlike the invariant parsing in ToDate.
            try
            {
                int hh = int.Parse(hour);
                int mm = int.Parse(minute);
                return new TimeSpan(hh, mm, 0);
            }
            catch (Exception)
            {
                return new TimeSpan(12,0,0); // in caso di errore meridiano o altro, un orario neutrale per poter vedere i dati
            }

        }

        /// <summary>
        /// e.g. 20240315 becomes "20240315" and formats as a short date; any value without exactly
        /// eight digits gives null.
        /// </summary>
        public static string ToDateString(this int dateInt)
        {
            return ToDateString(dateInt.ToString());
        }

        public static string ToDateString(this int? dateInt)
        {
            if (dateInt == null)
                return null;
            return ToDateString(((int)dateInt).ToString());
        }

        /// <summary>
        /// Only "HHmmss" or "0" are formatted; the int overload pads a 5-digit time, e.g. 93000,
        /// to six digits first.
        /// </summary>
        public static string ToTimeString(this string time)
        {
            // The "c" pattern gives e.g. "093000" as 09:30:00; a null string throws on Length.
            if (time.Length == 6)
            {
                string ss = time.Substring(4, 2);
                string mm = time.Substring(2, 2);
                string hh = time.Substring(0, 2);
                try
                {
                    return new TimeSpan(int.Parse(hh), int.Parse(mm), int.Parse(ss)).ToString("c", CultureInfo.CurrentCulture);
                }
                catch (Exception)
                {
                    return "ora sconosciuta :-(";
                }
            }
            else
            {
                if (time.Equals("0"))
                {
                    return TimeSpan.Zero.ToString("c", CultureInfo.CurrentCulture);
                }
                return null; // dati incompleti
            }
        }

        public static string ToTimeString(this int time)
        {
            // A value above 999999 keeps all its digits and so gives null.
            return ToTimeString(time.ToString("000000", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Formats the date and time as "yyyyMMddHHmmss".
        /// </summary>
        public static string ToIntString(this DateTime date)
        {
            return date.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The date as a number, e.g. 20240315.
        /// </summary>
        public static int ToDBInt(this DateTime date)
        {
            // Eight digits stay below int.MaxValue, so the parse cannot overflow for any
            // four-digit year.
            return int.Parse(date.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
        }

        public static string ToDbTime(this TimeSpan time)
        {
            // Total seconds may carry a fraction; e.g. 1:30:00 gives "5400".
            return time.TotalSeconds.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToDbTimeMinutes(this TimeSpan time)
        {
            // The cast truncates, so 90.5 minutes gives "90".
            return ((int)(time.TotalMinutes)).ToString(CultureInfo.InvariantCulture);
        }

        public static string ToDbTimeString(this DateTime time)
        {
            // 24-hour time of day in the six-character layout ToTime reads back.
            return time.ToString("HHmmss", CultureInfo.InvariantCulture);
        }

        public static string ToDbDate(this DateTime date)
        {
            // The eight-character layout that ToDate and ToDateString read back.
            return date.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public static DateTime DateTimeStringConvert(this string dateString, string timeString = "")
        {
            try
            {
                // An unreadable date yields the current time instead of an error, and a time that
                // doesn't parse is ignored; e.g. ("20240315", "0930") gives 15 March 2024 09:30.
                if (dateString.ToDate() == null)
                    return DateTime.Now;
                DateTime temp = (DateTime)dateString.ToDate();
                if (!string.IsNullOrEmpty(timeString))
                {
                    if (timeString.ToTime() != null)
                    {
                        TimeSpan t = (TimeSpan)timeString.ToTime();
                        // .Date drops any time parsed from a fourteen-character date, so
                        // timeString replaces it.
                        temp = temp.Date + t;
                    }
                }
                return temp;
            }
            catch (Exception)
            {
                return DateTime.Now;
            }
        }
    }
}
