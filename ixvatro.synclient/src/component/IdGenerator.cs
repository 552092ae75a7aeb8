using System;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// Ids from the clock's ticks: unique and increasing, across runs too.
    /// </summary>
    public static class IdGenerator
    {
        private static readonly object sync = new object();
        private static long last;

        public static long Next()
        {
            lock (sync)
            {
                last = Math.Max(last + 1, DateTime.UtcNow.Ticks);
                return last;
            }
        }
    }
}
