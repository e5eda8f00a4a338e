using System.Collections.Generic;
using NLog;

namespace GoogleAnalyticsMP
{
    /// <summary>
    /// Writes hit outcomes through NLog with custom properties that layouts can read by name.
    /// </summary>
    internal static class GaLogger
    {
        /// <summary>
        /// Logger instance
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Logs event, entry to a log file
        /// </summary>
        /// <param name="logLevel">Log level</param>
        /// <param name="requestUrl">Full request URL string</param>
        /// <param name="success">Operation success</param>
        /// <param name="gInfo">Google Analytics event info</param>
        /// <param name="gData">Google analytics data string</param>
        /// <param name="message">Logging message</param>
        internal static void Log(LogLevel logLevel, string requestUrl, bool success, GoogleAnalyticsInfo gInfo, string gData, string message)
        {
            // Null hit info or data gives empty properties rather than failing, so callers may
            // pass null.
            var theEvent = new LogEventInfo(logLevel, string.Empty, PrepareString(message))
                {Properties = {["success"] = success.ToString(),
                               ["documentPath"] = PrepareString(gInfo?.DocumentPath),
                               ["ec"] = PrepareString(gInfo?.EventCategory),
                               ["ea"] = PrepareString(gInfo?.EventAction),
                               ["el"] = PrepareString(gInfo?.EventLabel),
                               ["requestUrl"] = PrepareString(requestUrl),
                               ["parameters"] = PrepareString(gData) }};
            Logger.Log(theEvent);
        }
        /// <summary>
        /// Logs single entry to the log file
        /// </summary>
        /// <param name="log">Log entry</param>
        internal static void Log(LogObject log)
        {
            if (log == null) return;
            Log(log.LogLevel, log.RequestUrl, log.Success, log.GAInfo, log.GAData, log.Message);
        }
        /// <summary>
        /// Perform logging for multiple entries
        /// </summary>
        /// <param name="logs">Log entries</param>
        internal static void Log(IEnumerable<LogObject> logs)
        {
            if (logs == null) return;
            foreach (var item in logs)
            {
                // Null entries in the sequence are skipped by the single-entry overload.
                Log(item);
            }
        }

        /// <summary>
        /// Removes special chars from a value
        /// </summary>
        /// <param name="val">Incoming string</param>
        /// <returns>Formatted string without special symbols</returns>
        internal static string PrepareString(string val)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(val))
            {
                // Only double and single quotes are removed; null or empty input becomes an empty
                // string.
                result = val.Replace(@"""", string.Empty).Replace(@"'", string.Empty);
            }
            return result;
        }
    }

    /// <summary>
    /// Represents log entry
    /// </summary>
    internal class LogObject
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public LogObject()
        {
            
        }
        /// <summary>
        /// Constructor with params
        /// </summary>
        /// <param name="logLevel">Log level</param>
        /// <param name="requestUrl">Request URL</param>
        /// <param name="success">Operation success</param>
        /// <param name="gaInfo">Google analytics parameters</param>
        /// <param name="gaData">Google Analytics data</param>
        /// <param name="message">Log message</param>
        public LogObject(LogLevel logLevel, string requestUrl, bool success, GoogleAnalyticsInfo gaInfo, string gaData, string message)
        {
            LogLevel = logLevel;
            RequestUrl = requestUrl;
            Success = success;
            GAInfo = gaInfo;
            GAData = gaData;
            Message = message;
        }
        /// <summary>
        /// Log level
        /// </summary>
        public LogLevel LogLevel { get; set; }
        /// <summary>
        /// Full request URL string
        /// </summary>
        public string RequestUrl { get; set; }
        /// <summary>
        /// Operation success
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// Google Analytics info
        /// </summary>
        public GoogleAnalyticsInfo GAInfo { get; set; }
        /// <summary>
        /// Google Analytics data
        /// </summary>
        public string GAData { get; set; }
        /// <summary>
        /// Log message
        /// </summary>
        public string Message { get; set; }
    }

}
