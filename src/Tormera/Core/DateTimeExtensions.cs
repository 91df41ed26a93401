using System;

namespace Tormera.Core
{
    /// <summary>
    /// Helpers for dates and times.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Snaps the time down to the start of the whole interval (counted from the start of time) that holds it,
        /// e.g. 10:07:42 with one minute gives 10:07:00.
        /// </summary>
        public static DateTime SnapToInterval(this DateTime time, TimeSpan interval)
        {
            return new DateTime(time.Ticks - time.Ticks % interval.Ticks, time.Kind);
        }
    }
}
