using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using FenveZa.Devices;
using FenveZa.Setup.Services.Devices.EtherCAT.Drive;
using NLog;

namespace FenveZa.Setup.Services.Devices.EtherCAT
{
    /// <summary>
    /// A drive's EtherCAT slave information: its device description from the ESI files and the object
    /// dictionary of its profile, held in the description or in the dictionary file (EtherCATDict) the
    /// profile names beside it. Invalid when no ESI file describes the drive or it has no dictionary.
    /// </summary>
    public class CTEtherCATDeviceInfo
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public CTEtherCATDeviceInfo(IDevice drive)
        {
            string esiPath;
            (EtherCATDevice, esiPath) = EsiFiles.FindDevice(drive);

            var profile = EtherCATDevice?.Profile?.FirstOrDefault(p => p.Dictionary != null || p.DictionaryFile != null);
            if (profile?.Dictionary != null)
            {
                Dictionary = profile.Dictionary;
            }
            else if (profile?.DictionaryFile != null)
            {
                Dictionary = LoadObjectDictionary(Path.Combine(Path.GetDirectoryName(esiPath), profile.DictionaryFile))?.Dictionary;
            }
        }

        /// <summary>
        /// The drive's device description (its PDOs); null when no ESI file describes the drive.
        /// </summary>
        public EtherCATInfoDescriptionsDevice EtherCATDevice { get; }

        /// <summary>
        /// The object dictionary: data types and objects.
        /// </summary>
        public DictionaryType Dictionary { get; }

        public bool IsValid => EtherCATDevice != null && Dictionary?.Objects != null && Dictionary.DataTypes != null;

        /// <summary>
        /// Reads an object dictionary file; null (logged) when it cannot be read.
        /// </summary>
        public static EtherCATDict LoadObjectDictionary(string path)
        {
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    return (EtherCATDict)new XmlSerializer(typeof(EtherCATDict)).Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, $"Could not read the object dictionary {path}");
                return null;
            }
        }

        /// <summary>
        /// Writes an object dictionary file, replacing the file at the path.
        /// </summary>
        public static void SaveObjectDictionary(EtherCATDict dictionary, string path)
        {
            using (var writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
            {
                new XmlSerializer(typeof(EtherCATDict)).Serialize(writer, dictionary);
            }
        }
    }
}
