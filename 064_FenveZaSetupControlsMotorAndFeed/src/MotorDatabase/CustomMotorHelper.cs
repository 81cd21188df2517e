/*
 * Builds and checks custom-motor data for the motor database. GenerateUniqueIdentifier forms a
 * "name:type label" key. OpenCustomMotorArchive opens a zip for reading and turns the listed I/O
 * failures into a logged error and a null result. CreateCustomMotorArchive has the mechanical
 * device provider write its custom files into a temporary folder beside the target, zips that
 * folder and deletes it. IsCustomMotorArchiveValid checks the name of every entry. The caller owns
 * the returned ZipArchive and must dispose it.
 */
using FenveZa.DeviceSupport;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using NLog;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;

namespace FenveZa.Setup.Controls.MotorAndFeedback.MotorDatabase
{
    /// <summary>
    /// Helper for integration of custom motors into the database.
    /// </summary>
    public static class CustomMotorHelper
    {
        /// <summary>
        /// The label comes from resources by motor type. Any other type leaves an empty label, and
        /// the result is null. For example, a name "Pump1" with AsynchronousMotors gives "Pump1:"
        /// followed by the asynchronous label.
        /// </summary>
        public static string GenerateUniqueIdentifier(string customMotorName, MechanicalDeviceType motorType)
        {
            string motorTypeString = string.Empty;

            switch (motorType)
            {
                case MechanicalDeviceType.AsynchronousMotors:
                    motorTypeString = Properties.Resources.AsynchronousLabel;
                    break;
                case MechanicalDeviceType.PMProcessMotors:
                    motorTypeString = Properties.Resources.PMProcessLabel;
                    break;
                case MechanicalDeviceType.PMServoMotors:
                    motorTypeString = Properties.Resources.PMServoLabel;
                    break;
                case MechanicalDeviceType.HybridProcessMotors:
                    motorTypeString = Properties.Resources.HybridProcessLabel;
                    break;
                default:
                    break;
            }

            // Both parts must be non-empty, so a null or empty name also gives null.
            if (!string.IsNullOrEmpty(customMotorName) && !string.IsNullOrEmpty(motorTypeString))
            {
                StringBuilder generatedIdentifier = new StringBuilder();
                generatedIdentifier.Append(customMotorName);
                generatedIdentifier.Append(":");
                generatedIdentifier.Append(motorTypeString);
                return generatedIdentifier.ToString();
            }

            return null;
        }
        
        public static ZipArchive OpenCustomMotorArchive(string archiveFilePath)
        {
            // Prepare zip archive.
            try
            {
                // Exceptions other than the five caught below propagate to the caller.
                return ZipFile.OpenRead(archiveFilePath);
            }
            catch (ArgumentException)
            {
                // ArgumentNullException derives from ArgumentException, so a null path is also
                // handled here.
                Logger.Error(Properties.Resources.MotorDatabaseHelper_ErrorInvalidFilePath, "opening");
            }
            catch (UnauthorizedAccessException)
            {
                Logger.Error(Properties.Resources.MotorDatabaseHelper_ErrorDirectoryOrPermissions, "opening", archiveFilePath);
            }
            catch (FileNotFoundException)
            {
                Logger.Error(Properties.Resources.MotorDatabaseControlViewModel_ImportCustomMotorDatabase_FileNotFound, archiveFilePath);
            }
            catch (NotSupportedException)
            {
                Logger.Error(Properties.Resources.MotorDatabaseControlViewModel_ImportCustomMotorDatabase_IncorrectFormat, archiveFilePath);
            }
            catch (InvalidDataException)
            {
                Logger.Error(Properties.Resources.MotorDatabaseControlViewModel_ImportCustomMotorDatabase_IncorrectFormat, archiveFilePath);
            }

            return null;
        }

        public static bool CreateCustomMotorArchive(string targetFilePath)
        {
            // Stays false unless the archive is written and the temporary folder is gone.
            bool success = false;
            string CustomMotorFilemapTemporaryPath = String.Empty;

            // Create a unique temporary directory
            try
            {
                var targetDirectoryPath = Path.GetDirectoryName(targetFilePath);
                // The random name keeps the temporary folder from clashing with existing entries
                // in the target's directory.
                var customMotorTemporaryDirectory = Path.GetRandomFileName();
                CustomMotorFilemapTemporaryPath = Path.Combine(targetDirectoryPath, customMotorTemporaryDirectory);
                var dirInfo = Directory.CreateDirectory(CustomMotorFilemapTemporaryPath);

                if (dirInfo.Exists)
                {
                    // If the archive already exists, delete it
                    if (File.Exists(targetFilePath))
                    {
                        // The old archive is removed because ZipFile.CreateFromDirectory throws if
                        // the destination file already exists.
                        File.Delete(targetFilePath);
                    }

                    // Generate the CustomMotorFilemap and CustomMotor files
                    DeviceSupportProvider.MechanicalDeviceProvider
                        .GenerateCustomFiles(CustomMotorFilemapTemporaryPath);

                    // Create the archive file
                    ZipFile.CreateFromDirectory(CustomMotorFilemapTemporaryPath, targetFilePath);

                    // Clean-up the temporary directory
                    Directory.Delete(CustomMotorFilemapTemporaryPath, true);

                    // Success is judged by the temporary folder having been removed after zipping.
                    success = !Directory.Exists(CustomMotorFilemapTemporaryPath);
                }
            }
            catch (Exception e)
            {
                // Any failure in the steps above ends with a logged error and a false result.
                Logger.Error(Properties.Resources.MotorDatabaseHelper_ErrorGenericException + e.InnerException);
            }

            return success;
        }

        public static bool IsCustomMotorArchiveValid(ZipArchive archive)
        {
            // A null archive or one with no entries is invalid.
            if (archive == null || archive.Entries.Count == 0)
            {
                return false;
            }

            // Confirm the name follows the convention "Custom_NameOfMotor.xml"
            Regex regex = new Regex(@"^Custom_");
            foreach (var entry in archive.Entries)
            {
                var entryName = entry.Name;
                // FileInfo is used only for the extension. Both checks are case-sensitive, so
                // "Custom_A.XML" or "custom_A.xml" is rejected.
                var entryFileInformation = new FileInfo(entryName);
                if (regex.IsMatch(entryName) && entryFileInformation?.Extension == ".xml")
                {
                    // All other checks are done by the DeviceSupportProvider code in the DeviceSupport module
                    continue;
                }
                else
                {
                    // A single bad entry rejects the whole archive. A directory entry has an empty
                    // Name and so also fails.
                    return false;
                }
            }
            return true;
        }

        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
