using System;
using NLog;

namespace FenveZa.Common.Logging.Utilities
{
    /// <summary>
    /// Static logging entry point: writes through NLog.
    /// </summary>
    public static class Log
    {
        private static readonly Logger Logger = LogManager.GetLogger("FenveZa");

        public static void Warn(Exception exception, string message) => Logger.Warn(exception, message);
    }
}
