/*
 * Forwards Json.NET trace messages to a single named NLog logger, mapping each trace level onto an
 * NLog level.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json.Serialization;
using NLog;

namespace ixvatro.client.domain.service
{
    /// <summary>
    /// Passes Json.NET's trace messages on to NLog.
    /// </summary>
    public class NLogTraceWriter : ITraceWriter
    {
        private static readonly Logger logger = LogManager.GetLogger("NLogTraceWriter");

        public TraceLevel LevelFilter
        {
            // Verbose lets Json.NET pass on messages of every level.
            get { return TraceLevel.Verbose; }
        }

        public void Trace(TraceLevel level, string message, Exception ex)
        {
            // Error, Warning and Info map to their NLog counterparts; Verbose and any other level
            // fall to Trace, so they show only where Trace is enabled.
            LogLevel logLevel = level == TraceLevel.Error ? LogLevel.Error
                : level == TraceLevel.Warning ? LogLevel.Warn
                : level == TraceLevel.Info ? LogLevel.Info
                : LogLevel.Trace;
            logger.Log(logLevel, ex, message);
        }
    }
}
