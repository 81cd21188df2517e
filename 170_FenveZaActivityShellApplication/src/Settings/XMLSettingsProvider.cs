using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using FenveZa.Common.Utils.Serialization;
using NLog;

namespace FenveZa.ActivityShell.Application.Settings
{
    /// <summary>
    /// XML based settings persistence class.
    /// </summary>
    public class XMLSettingsProvider : ISettingsProvider
    {
        /// <summary>
        /// Written into every saved file and compared on Load. A file with any other Version is
        /// rejected with UnknownSchemaException, so change it only together with the file layout.
        /// </summary>
        private const int SCHEMA_VERSION = 1;
        private Guid _guid;
        private string _file;

        /// <summary>
        /// Gets or sets whether to check the assembly guid.
        /// </summary>
        public bool EnforceGuidMatch { get; set; }
        
        /// <summary>
        /// Gets a guid associated with the assembly.
        /// </summary>
        public Guid Guid { get { return _guid; } }
        
        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string FileName { get { return _file; } }

        /// <summary>
        /// Initializes an <see cref="XMLSettingsProvider"/> instance.
        /// </summary>
        /// <param name="path">Full path to XML file.</param>
        /// <param name="guid">Unique guid associated with this settings file.</param>
        public XMLSettingsProvider(string path, Guid guid)
        {
            // Only the empty string is rejected here. Other unusable paths fail in the directory
            // step below.
            if (path == "")
            {
                throw new ArgumentOutOfRangeException("path");
            }
            
            _file = path;
            _guid = guid;
            // The guid check is on by default. To read a file written under another guid, turn it
            // off before calling Load.
            EnforceGuidMatch = true;

            // Check to see if the path to the file exists.
            try
            {
                // The folder is created up front so a later Save can write into it. The file
                // itself is not created here.
                String directoryPath = Path.GetDirectoryName(_file);
                // Directory doesn't exist so create it!
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
        }

        /// <summary>
        /// Load and parse settings held in an XML file.
        /// </summary>
        /// <returns>Settings read from the file.</returns>
        public SettingsCollection Load()
        {
            // A missing file raises FileNotFoundException rather than returning an empty
            // collection, so callers must handle first run themselves.
            if (!File.Exists(_file))
                throw new FileNotFoundException();

            InternalSettings ins = XMLSerialization.DeserializeFromXml<InternalSettings>(_file);

            // Check settings schema version.
            if (ins.Version != SCHEMA_VERSION)
                throw new UnknownSchemaException();

            // The version is checked before the guid, so an incompatible file is reported as a
            // schema mismatch even when its guid also differs. A guid mismatch raises
            // InvalidDataException.
            if(EnforceGuidMatch)
            {
                // If enforcing a guid match then ensure they match or perhaps someone has been fiddling about?
                if (ins.Guid != _guid)
                    throw new InvalidDataException();
            }

            // converts from serialized settings to common setting class
            return TransposeSettings(ins);
        }

        /// <summary>
        /// Save settings to the XML file.
        /// </summary>
        /// <param name="Settings">Settings to be saved.</param>
        public void Save(SettingsCollection Settings)
        {
            // Converts common settings object to settings class allowing it to be serialized.
            InternalSettings ins = TransposeSettings(Settings,false);
            // Writes every entry, including those whose Status is still Default.
            InternalSave(ins);
        }

        /// <summary>
        /// Save only settings whose persistent value differs to its default.
        /// </summary>
        /// <param name="Settings">Settings to be saved.</param>
        public void SaveNonDefaults(SettingsCollection Settings)
        {
            // Filters on Status, not on comparing Value with Default. A setting marked UserSet is
            // written even when its Value equals its Default, and one marked Default is skipped
            // even when they differ.
            InternalSettings ins = TransposeSettings(Settings,true);
            InternalSave(ins);
        }

        /// <summary>
        /// Releases resources held by the provider (none are held).
        /// </summary>
        public void Dispose()
        {
        }

        private void InternalSave(InternalSettings ins)
        {
            try
            {
                // Write failures are logged as a warning and swallowed, so Save and
                // SaveNonDefaults return normally even when nothing reached the disk.
                XMLSerialization.SerializeToXml<InternalSettings>(ins, _file);
            }
            catch (Exception ex)
            {
                LogManager.GetCurrentClassLogger().WarnException("Failed to write to file: " + _file, ex);
            }
        }

        /// <summary>
        /// Converts the serialized settings into a native settings collection.
        /// </summary>
        /// <param name="ins">Settings object which can be serialized.</param>
        /// <returns>Native settings collection including values that have previously been changed.</returns>
        private SettingsCollection TransposeSettings(InternalSettings ins)
        {
            SettingsCollection sc = new SettingsCollection();

            foreach (InternalSetting ins_setting in ins.Setting)
            {
                SettingValue sv = new SettingValue();
                sv.Key = ins_setting.Key;
                // InvalidCastException, or ArgumentNullException when the stored type is not found,
                // drops that one setting from the result. Other conversion exceptions propagate to
                // the caller of Load.
                try
                {
                    // The name was written with Type.ToString(), such as "System.Int32". Without
                    // an assembly name, Type.GetType looks only in mscorlib and the calling
                    // assembly.
                    Type t = System.Type.GetType(ins_setting.Type);
                    // Both values round-trip through text, so "5" becomes Int32 5.
                    // Convert.ChangeType here and ToString on save both use the current culture,
                    // so the same culture must be in effect for both.
                    sv.Value = Convert.ChangeType(ins_setting.Value, t);
                    sv.Default = Convert.ChangeType(ins_setting.Default, t);
                    sv.Type = t;
                    // Status is restored from the file when present.
                    if (!string.IsNullOrEmpty(ins_setting.Status))
                        sv.Status = (SettingStatus)Enum.Parse(typeof(SettingStatus), ins_setting.Status);
                    sv.IsDirty = false;
                    // Uses the indexer, so a key repeated in the file keeps its last occurrence
                    // instead of throwing.
                    sc[ins_setting.Key] = sv;
                }
                catch (InvalidCastException)
                {

                }
                catch (ArgumentNullException)
                {
                    // The type lives in an assembly Type.GetType does not search, e.g. an application enum.
                }
            }

            return sc;
        }

        /// <summary>
        /// Converts a native settings collection into an object which can be serialized.
        /// </summary>
        /// <param name="Settings"><see cref="SettingsCollection"/> to convert.</param>
        /// <param name="IgnoreDefaults">True to leave out settings whose status is still default.</param>
        /// <returns><see cref="InternalSettings"/> holding the converted settings.</returns>
        private InternalSettings TransposeSettings(SettingsCollection Settings, bool IgnoreDefaults)
        {
            InternalSettings ins = new InternalSettings();

            // Stamps this provider's guid and the current schema, so Load on a provider with the
            // same guid accepts the file.
            ins.Guid = _guid;
            ins.Version = SCHEMA_VERSION;

            foreach (var kvp in Settings)
            {
                if (!IgnoreDefaults || (kvp.Value.Status != SettingStatus.Default))
                {
                    InternalSetting s = new InternalSetting();
                    s.Key = kvp.Key;
                    // Value and Default must be non-null, because ToString() would throw. The
                    // recorded type is Value's runtime type, and on load Default is converted back
                    // to that same type.
                    s.Type = kvp.Value.Value.GetType().ToString();
                    s.Value = kvp.Value.Value.ToString();
                    s.Default = kvp.Value.Default.ToString();
                    s.Status = kvp.Value.Status.ToString();
                    ins.Setting.Add(s);
                }
            }

            return ins;
        }

        /// <summary>
        /// Serializes as a root &lt;Settings Version=".." Guid=".."&gt; element with one
        /// &lt;Setting Key=".."&gt; element per entry.
        /// </summary>
        [Serializable]
        [XmlRoot("Settings")]
        public class InternalSettings
        {
            [XmlAttribute("Version")]
            public int Version;
            [XmlAttribute("Guid")]
            public Guid Guid;
            [XmlElement("Setting")]
            public List<InternalSetting> Setting = new List<InternalSetting>();
        }

        /// <summary>
        /// Fields without attributes become child elements named after the field: Type, Value,
        /// Default and Status.
        /// </summary>
        public class InternalSetting
        {
            [XmlAttribute("Key")]
            public string Key;
            public string Type;
            public string Value;
            public string Default;
            public string Status;
        }
    }
}
