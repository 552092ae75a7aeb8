using System;
using ixvatro.component;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// Milliseconds since 1970-01-01 UTC, as the server's lastModified.
    /// </summary>
    public static class UnixTimestamp
    {
        public static long ToTimestamp(DateTime time)
        {
            return DateHelper.ToTimestamp(time);
        }

        public static DateTime ToDateTime(long timestamp)
        {
            return DateHelper.ToDateTime(timestamp);
        }
    }
}
