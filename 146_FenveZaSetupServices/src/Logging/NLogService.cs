/*
 * Configures NLog for the setup program. StartLogging builds a configuration with one asynchronous
 * file target under the user's local application data folder, applies it globally and writes a
 * startup banner. StopLogging writes a shutdown banner, flushes the log and shuts NLog down.
 * ExtraLogging has to be set before StartLogging, because the minimum level is read only at that
 * point. OpenLogFile opens the log with its associated program, and after one successful call,
 * later calls do nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using NLog.Targets.Wrappers;

namespace FenveZa.Setup.Services.Logging
{
    /// <summary>
    ///     Encapsualtes NLog so that code can make simple calls
    /// </summary>
    public class NLogService
    {
        internal static string LogFolder = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ),
            "FenveZa", "Drive Setup" );
        
        internal static string LogFile = Path.Combine( LogFolder, "SetupLog.log" );
        
        internal static string HostName { get; private set; }

        public static bool ExtraLogging { get; set; }
        
        /// <summary>
        ///     Starts the logging.
        /// </summary>
        /// <param name="hostName">Name of the host.</param>
        public static void StartLogging( string hostName )
        {
            HostName = hostName;

            var logConfig = new LoggingConfiguration();

            // The file handle stays open for writing. On each start, the previous log is archived
            // with a sequence number and at most five archives are kept. Lines read
            // longdate|LEVEL|logger|message, with the exception text appended when there is one.
            logConfig.AddTarget( "file", new AsyncTargetWrapper( new FileTarget
            {
                FileName = LogFile,
                KeepFileOpen = true,
                OpenFileCacheTimeout = 30,
                Layout =
                    @"${longdate}|${level:uppercase=true}|${logger}|${message}${onexception:|EXCEPTION\:${exception:format=tostring}}",
                MaxArchiveFiles = 5,
                ArchiveOldFileOnStartup = true,
                ArchiveNumbering = ArchiveNumberingMode.Sequence
            } ) );

            // For example, with ExtraLogging false, Trace and Debug are dropped and Info through
            // Fatal go to the file. The "*" pattern matches every logger name.
            logConfig.AddRule(ExtraLogging ? LogLevel.Trace : LogLevel.Info, LogLevel.Fatal, "file", "*");

            LogManager.Configuration = logConfig;
            // Passing the method group lets NLog build the banner, with its current time, only
            // when Info is enabled.
            LogManager.GetCurrentClassLogger().Info(GenerateStartingBanner);
        }



        /// <summary>
        ///     Generates the starting banner.
        /// </summary>
        /// <returns>System.String.</returns>
        private static string GenerateStartingBanner()
        {
            var sb = new StringBuilder();
            sb.AppendLine( $"===================================== Startup {DateTime.Now} {AppName} {HostName}  ====================================");
            return sb.ToString();
        }
        /// <summary>
        /// Generates the ending banner.
        /// </summary>
        /// <returns></returns>
        private static string GenerateEndingBanner()
        {
            var sb = new StringBuilder();
            sb.AppendLine( $"===================================== Shutdown {DateTime.Now} {AppName} {HostName}  ====================================");
            return sb.ToString();
        }

        private const string CompanyName = "FenveZa";
        private const string AppName = "Drive Setup";
        private static bool _logfileOpened;


        /// <summary>
        ///     Stops the logging.
        /// </summary>
        public static void StopLogging()
        {
            LogManager.GetCurrentClassLogger().Info(GenerateEndingBanner);
            // Flushing before Shutdown lets the messages queued in the async wrapper, including
            // the banner, reach the file.
            LogManager.Flush();
            LogManager.Shutdown();
        }
        
        /// <summary>
        /// Open the Logfile
        /// </summary>
        public static void OpenLogFile()
        {
            if (_logfileOpened)
            {
                return;
            }

            // If Process.Start throws, the flag stays false and a later call tries again.
            Process.Start(LogFile);
            _logfileOpened = true;
        }
    }
}
