/*
 * Creates loggers tagged with a type's name that send debug, information and error messages to
 * System.Diagnostics.Trace listeners.
 */
using System.Diagnostics;

namespace JaldeMex.Automation.SoMachineBasic.Common.CommonCore.Log
{
    public interface ILogger
    {
        void LogDebug(string message);

        void LogInfo(string message);

        void LogError(string message);
    }

    /// <summary>
    /// Hands out loggers named after a type; they write through System.Diagnostics.Trace.
    /// </summary>
    public static class LoggerManager
    {
        public static ILogger Get<T>()
        {
            // Returns a new logger on each call; the tag is the short type name, without
            // namespace.
            return new TraceLogger(typeof(T).Name);
        }

        private class TraceLogger : ILogger
        {
            private readonly string _category;

            public TraceLogger(string category)
            {
                _category = category;
            }

            public void LogDebug(string message)
            {
                // Trace.WriteLine with a category writes "category: message", and here " debug" is
                // appended to the tag.
                Trace.WriteLine(message, _category + " debug");
            }

            public void LogInfo(string message)
            {
                // Unlike WriteLine, TraceInformation and TraceError pass the event type on to
                // listeners.
                Trace.TraceInformation(_category + ": " + message);
            }

            public void LogError(string message)
            {
                Trace.TraceError(_category + ": " + message);
            }
        }
    }
}
