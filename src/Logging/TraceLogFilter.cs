/*
 * A trace switch that writes formatted messages to Trace only when their level passes the switch,
 * using the display name as category; the handler's filter is set to Warning.
 */
using System.Diagnostics;

namespace Torrimex.Navsuite.Logging
{
    public class TraceLogFilter : TraceSwitch
    {
        public TraceLogFilter(string name, TraceLevel level)
            : base(name, name)
        {
            Level = level;
        }

        /// <summary>
        /// Logs at Error, which passes every level except Off.
        /// </summary>
        public void WriteLine(string format, params object[] args)
        {
            WriteLine(TraceLevel.Error, format, args);
        }

        public void WriteLine(TraceLevel level, string format, params object[] args)
        {
            // With Warning set, Error and Warning messages are written, while Info and Verbose are
            // dropped.
            if (level <= Level)
            {
                Trace.WriteLine(string.Format(format, args), DisplayName);
            }
        }
    }
}

namespace Torrimex.Navsuite.TraceLoggingFilters
{
    public static class TraceLogFilters
    {
        public static Logging.TraceLogFilter ClientChannelHandler = new Logging.TraceLogFilter("ClientChannelHandler", TraceLevel.Warning);
    }
}
