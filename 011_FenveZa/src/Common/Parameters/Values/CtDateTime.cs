/*
 * Holds a date and a time packed as decimal digits in two integers and renders them as text or as
 * a DateTime. The getters read Date as DDMMYY and Time as HHMMSS, so Date 150623 gives day 15,
 * month 6, year 2023. A relative value is shown as a day count rather than a calendar date.
 */
using System;
using FenveZa.Strings;

namespace FenveZa.Common.Parameters.Values
{
    public struct CtDateTime
    {
        public int Date { get; private set; }
        public int Time { get; private set; }
        public bool IsRelative { get; private set; }

        public int Day { get { return (Date / 10000); } }
        public int Month { get { return ((Date % 10000) / 100); } }
        public int Year { get { return ((Date % 100) + 2000); } }

        /// <summary>
        /// Counts days on a 360-day year of 30-day months: Date 050212 gives 12*360 + 2*30 + 5 =
        /// 4385.
        /// </summary>
        public int RelativeDayNumber { get { return ((Year - 2000) * 360) + (Month * 30) + (Day); } }

        public int Hour { get { return (Time / 10000); } }
        public int Minute { get { return ((Time % 10000) / 100); } }
        public int Second { get { return (Time % 100); } }

        public CtDateTime(int date, int time)
            : this()
        {
            Date = date;
            Time = time;
            // A two-digit year below 11 marks the value as relative, so 010110 counts as day-based
            // while 010111 is a calendar date.
            IsRelative = (Date % 100) < 11;
        }

        public CtDateTime(int date, int time, bool relative)
            : this()
        {
            Date = date;
            Time = time;
            IsRelative = relative;
        }

        private static CtDateTime FromDateTime(DateTime dt)
        {
            return new CtDateTime { IsRelative = false, Date = (dt.Year - 2000) * 10000 + (dt.Month * 100) + dt.Day, Time = dt.Hour*10000 + dt.Minute*100 + dt.Second };
        }

        public DateTime ToDateTime()
        {
            try
            {
                // Out-of-range fields, such as month 0 or day 31 in a 30-day month, make the
                // DateTime constructor throw, and MinValue is returned instead.
                return new DateTime(Year, Month, Day, Hour, Minute, Second);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        public string ToDateString()
        {
            if (Date <= 0)
            {
                return string.Empty;
            }
            // Years before 2011 also print as a day number even when IsRelative is false.
            if (IsRelative || Year < 2011)
            {
                return string.Format(SR.DayN, RelativeDayNumber);
            }
            return string.Format("{0:d4}/{1:d2}/{2:d2}", Year, Month, Day);
        }

        public string ToTimeString()
        {
            if (Time < 0)
            {
                return string.Empty;
            }
            return string.Format("{0:d2}:{1:d2}:{2:d2}", Hour, Minute, Second);
        }

        public override string ToString()
        {
            // Trim drops the separating space when one of the two parts is empty.
            return (ToDateString() + " " + ToTimeString()).Trim();
        }
    }
}
