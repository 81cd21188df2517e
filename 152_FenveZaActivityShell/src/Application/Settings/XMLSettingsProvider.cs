using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using FenveZa.Common.Utils.Serialization;
using NLog;

namespace FenveZa.ActivityShell.Application.Settings
{
  /// <summary>
  /// Class that manages the persistence of configuration data as XML to a file.
  /// </summary>
  public class XMLSettingsProvider : ISettingsProvider, IDisposable
  {
    /// <summary>
    /// Root of the file: &lt;Settings Version=".." Guid=".."&gt; with one &lt;Setting Key=".."&gt;
    /// element per entry.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlRoot("Settings")]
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
    /// Supplemental class that aids with serialisation of the data needed for persistence.
    /// </summary>
    public class InternalSetting
    {
      [XmlAttribute("Key")]
      public string Key;

      /// <summary>
      /// Stored as text and converted back with Convert.ChangeType on load, so only types that
      /// convert from a string round-trip.
      /// </summary>
      public string Type;
      public string Value;
      public string Default;
      public string Status;
    }

    /// <summary>
    /// When true, Load rejects a file whose Guid differs from this provider's Guid.
    /// </summary>
    public bool EnforceGuidMatch { get; set; }
    
    
    /// <summary>
    /// Returns the globally-unique identifier for the provider instance
    /// </summary>
    public Guid Guid { get { return _guid; } }
    
    /// <summary>
    /// Returns full-path name to the file being managed by the provider instance.
    /// </summary>
    public string FileName { get { return _file; } }

    /// <summary>
    /// Load rejects any other Version with UnknownSchemaException; change this together with the
    /// file layout.
    /// </summary>
    private const int SCHEMA_VERSION = 1;
    
    /// <summary>
    /// Initialises a new instance of the XMLSettingsProvider
    /// </summary>
    /// <param name="path">Absolute path to the configuration file</param>
    /// <param name="guid">Globally-unique identifier for the provider. 
    /// This is used to ensure the data comes from the expected source.</param>
    public XMLSettingsProvider(string path, Guid guid)
    {
      // Only the empty string is rejected here.
      if (path == "")
        throw new ArgumentOutOfRangeException("path");
      
      _file = path;
      _guid = guid;
      EnforceGuidMatch = true;

      try
      {
        // Creates the containing folder up front so that a later Save can write the file.
        string dir = Path.GetDirectoryName(_file);
        if (!Directory.Exists(dir))
          Directory.CreateDirectory(dir);
      }
      catch (Exception)
      {
        throw;
      }
    }

    #region ISettingsProvider Members
    
    /// <summary>
    /// Retrieves the configuration data from persistence, and returns it as an instance of SettingsCollection.
    /// </summary>
    public SettingsCollection Load()
    {
      // A missing file is reported as FileNotFoundException, not as an empty collection.
      if (!File.Exists(_file))
          throw new FileNotFoundException();

      // Deserialize from XML
      var input = XMLSerialization.DeserializeFromXml<InternalSettings>(_file);

      if (input.Version != SCHEMA_VERSION)
          throw new UnknownSchemaException();

      // The version is checked first, so a file with both a wrong version and a wrong Guid reports
      // UnknownSchemaException.
      if (EnforceGuidMatch && input.Guid != _guid)
          throw new InvalidDataException();

      return TransposeSettings(input);
    }

    /// <summary>
    /// Writes the configuration data to persistence.
    /// </summary>
    /// <param name="settings">An instance SettingsCollection representing the 
    /// settings data to be written to persistence.</param>
    public void Save(SettingsCollection settings)
    {
      InternalSettings ins = TransposeSettings(settings, false);    
      InternalSave(ins);
    }

    /// <summary>
    /// Writes the configuration data to persistence. Settings that have 
    /// default values will not be persisted.
    /// </summary>
    /// <param name="settings">An instance SettingsCollection representing the 
    /// settings data to be written to persistence.</param>
    public void SaveNonDefaults(SettingsCollection settings)
    {
      InternalSettings ins = TransposeSettings(settings, true);
      InternalSave(ins);
    }

    #endregion

    #region IDisposable implementations
    
    /// <summary>
    /// Cleans up the current instance of the provider.
    /// </summary>
    public void Dispose()
    {
    }

    #endregion

    #region Private methods

    private void InternalSave(InternalSettings ins)
    {
      try
        {
            // Write failures are logged as warnings and not rethrown, so Save and SaveNonDefaults
            // return normally even if nothing was written.
            XMLSerialization.SerializeToXml(ins, _file);
        }
        catch (Exception ex)
        {
            LogManager.GetCurrentClassLogger().Warn(ex, "Failed to write to file: " + _file);
        }
    }

    private SettingsCollection TransposeSettings(InternalSettings ins)
    {
      SettingsCollection result = new SettingsCollection();
      foreach (InternalSetting internalSetting in ins.Setting)
      {
        SettingValue sv = new SettingValue();
        sv.Key = internalSetting.Key;
        // InvalidCastException, or ArgumentNullException when the stored type is not found, drops
        // a single entry and lets the rest load; other conversion errors propagate out of Load.
        try
        {
          // The name comes from Type.ToString on save; Type.GetType resolves such names only for
          // mscorlib and calling-assembly types.
          Type t = Type.GetType(internalSetting.Type);
          sv.Value = Convert.ChangeType(internalSetting.Value, t);
          // An empty stored Default means none. For string settings it becomes String.Empty; for
          // other types it stays null.
          if (string.IsNullOrEmpty(internalSetting.Default) == false)
            sv.Default = Convert.ChangeType(internalSetting.Default, t);
          else if (t == typeof(string) && internalSetting.Default != null)
              sv.Default = String.Empty;
          sv.Type    = t;
          if (string.IsNullOrEmpty(internalSetting.Status) == false)
            sv.Status = (SettingStatus)Enum.Parse(typeof(SettingStatus), internalSetting.Status);
          sv.IsDirty = false;

          // Indexer assignment lets a later duplicate key replace an earlier one instead of
          // throwing.
          result[internalSetting.Key] = sv;
        }
        catch (InvalidCastException)
        {
          // NB: No Messages
        }
        catch (ArgumentNullException)
        {
          // The type lives in an assembly Type.GetType does not search, e.g. an application enum.
        }
      }
      return result;
    }

    private InternalSettings TransposeSettings(SettingsCollection settings, bool ignoreDefaults)
    {
      InternalSettings ins = new InternalSettings();
      ins.Guid       = _guid;
      ins.Version    = SCHEMA_VERSION;

      foreach (KeyValuePair<string, SettingValue> setting in settings)
      {
        // Default-status entries are skipped only when ignoreDefaults is set; transient settings
        // are never written.
        if (ignoreDefaults == true && setting.Value.Status == SettingStatus.Default)
          continue;
        if (setting.Value.IsTransient == true)
          continue; // don't persist transient settings

        InternalSetting internalSetting = new InternalSetting();
        internalSetting.Key     = setting.Key;
        // Value must not be null, because its runtime type name and ToString text are what get
        // stored.
        internalSetting.Type    = setting.Value.Value.GetType().ToString();
        internalSetting.Value   = setting.Value.Value.ToString();
        // A null Default is written as an empty string, which Load reads back as null, or as
        // String.Empty for strings.
        internalSetting.Default = (setting.Value.Default != null) ? setting.Value.Default.ToString() : String.Empty;
        internalSetting.Status  = setting.Value.Status.ToString();

        ins.Setting.Add(internalSetting);
      }

      return ins;
    }

    #endregion

    #region Private properties

    private Guid   _guid;
    private string _file;

    #endregion
  }
}
