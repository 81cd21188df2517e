using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using FenveZa.Devices;
using NLog;

namespace FenveZa.Setup.Services.Devices.EtherCAT.Drive
{
    /// <summary>
    /// The EtherCAT slave information (ESI) files shipped with the program, in the device data folder's
    /// ESIFiles\Standard (the folder the open-ESI-folder command shows), and the device description among them
    /// that describes a drive: the one whose product code is the drive's product id as Products numbers it.
    /// </summary>
    public static class EsiFiles
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public static string Folder => Path.Combine(Core.ProgramFilesDeviceDataFolder ?? string.Empty, "ESIFiles", "Standard");

        /// <summary>
        /// The drive's device description and the file it was read from; (null, null) when no ESI file describes it.
        /// A file that does not read as an ESI file is logged and passed over.
        /// </summary>
        public static (EtherCATInfoDescriptionsDevice Device, string Path) FindDevice(IDevice drive)
        {
            if (drive?.Classifier == null || !Directory.Exists(Folder))
            {
                return (null, null);
            }

            var serializer = new XmlSerializer(typeof(EtherCATInfo));
            foreach (var file in Directory.GetFiles(Folder, "*.xml").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                EtherCATInfo info;
                try
                {
                    using (var stream = File.OpenRead(file))
                    {
                        info = (EtherCATInfo)serializer.Deserialize(stream);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Warn(ex, $"Not an ESI file: {file}");
                    continue;
                }

                var device = info?.Descriptions?.Devices?.FirstOrDefault(
                    d => TryParseHexDec(d.Type?.ProductCode, out var code) && drive.Classifier.IsOneOf(code));
                if (device != null)
                {
                    return (device, file);
                }
            }

            return (null, null);
        }

        /// <summary>
        /// Reads an ESI number: "#x" then hex digits, or decimal.
        /// </summary>
        private static bool TryParseHexDec(string value, out int number)
        {
            number = 0;
            if (value == null)
            {
                return false;
            }

            return value.StartsWith("#x", StringComparison.OrdinalIgnoreCase)
                ? int.TryParse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number)
                : int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
        }
    }
}
