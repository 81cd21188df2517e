using NLog;

namespace FenveZa.Virgo.Common.DriveControls.Common
{
    /// <summary>
    /// A shared logger for code that has no class logger of its own.
    /// </summary>
    public static class LoggerWrapper
    {
        public static Logger Logger { get; } = LogManager.GetLogger("FenveZa");
    }
}
