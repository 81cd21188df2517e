using NLog;

namespace FenveZa.Common
{
    /// <summary>
    /// A shared logger for code that has no class logger of its own.
    /// </summary>
    internal static class LoggerWrapper
    {
        public static Logger Log { get; } = LogManager.GetLogger("FenveZa");
    }
}
