/*
 * Wraps one DateTime, fixed at construction, and turns it into text in ToString with a pattern
 * that gives the date, the 24-hour time and milliseconds.
 */
using System;
using System.Globalization;

namespace Library
{
    public class TimeStamp
    {
        private DateTime _time;

        public TimeStamp(DateTime time)
        {
            _time = time;
        }

        /// <summary>
        /// For example 2024-05-01 13:45:07.123, the same whatever the culture.
        /// </summary>
        public override string ToString()
        {
            return _time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }
    }
}
