using System;
using log4net;

namespace GarsaNex.PAW.Common
{
    /// <summary>
    /// Writes the add-in's messages through log4net. Never throws: a failure to log is dropped.
    /// </summary>
    public static class ErrorLogger
    {
        private static ILog Log => LogManager.GetLogger(typeof(ErrorLogger));

        /// <summary>The product name, used as the event log source.</summary>
        public static string ApplicationName => ResourceManager.ApplicationName;

        public static void LogException(Exception ex)
        {
            try { Log.Error(ex?.Message, ex); } catch { }
        }

        public static void LogMessage(string message)
        {
            try { Log.Info(message); } catch { }
        }

        public static void LogError(string message)
        {
            try { Log.Error(message); } catch { }
        }

        public static void LogWarning(string message)
        {
            try { Log.Warn(message); } catch { }
        }
    }
}
