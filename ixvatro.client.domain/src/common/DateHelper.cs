/*
 * Converts between DateTime values and millisecond Unix timestamps, going through UTC.
 */
using System;

namespace ixvatro.component
{
    public static class DateHelper
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static long ToTimestamp(DateTime time)
        {
            // A Local or Unspecified time is treated as local and shifted to UTC first; the cast
            // drops fractional milliseconds.
            return (long)(time.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        public static DateTime ToDateTime(long timestamp)
        {
            return Epoch.AddMilliseconds(timestamp).ToLocalTime();
        }
    }
}
