/*
 * Exposes a device file property (help, image or other file) whose value is turned into a full
 * path by the owning device, using the device's current language. The value comes from an override
 * if one was set, else from the first matching conditional expression, else from the database
 * default. Fixed-value properties are shared through a keyed cache in the database layer.
 */
using System;
using System.Collections.Generic;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Devices;
using FenveZa.Properties;

using NLog;

namespace FenveZa.DeviceSupport.Devices
{
  internal class FileProperty : PropertyBase, IFileProperty
  {
    private readonly FilePropertyType _fileType;
    private string _value;

    #region Static Members

    private static readonly List<string> HardwareVersionDependentProperties = new List<string> { "Help" };

    #endregion Static Members

    private FileProperty(DatabaseProperty property, Device device) : base(property)
    {
      Device = device;

      // The name is lowercased before matching, so "Help" and "HELP" both give the Help type. Any
      // other name is treated as a plain file.
      switch (property.Name.ToLower())
      {
        case "help":
          _fileType = FilePropertyType.Help;
          break;

        case "image":
          _fileType = FilePropertyType.Image;
          break;

        default:
          _fileType = FilePropertyType.File;
          break;
      }
      _value = string.Empty;
      Overridden = false;
    }

    internal static FileProperty GetProperty(DatabaseProperty property, Device device)
    {
      if (property.HasFixedValue)
      {
        // Fixed-value instances are shared per property key, family and product, e.g. "K/4/2". For
        // names in the list above, a hardware-version segment is added. It is "/1" when the plugin
        // has no GetHardwareVersion method or the method returns null. This list check is
        // case-sensitive, unlike the constructor.
        string key = String.Format("{0}/{1}/{2}", property.Key, device.Classifier.Family.Value, device.Classifier.Product.Value);

        if (HardwareVersionDependentProperties.Contains(property.Name))
        {
          if (DeviceSupportProvider.PluginProvider.MethodExists("GetHardwareVersion", device))
          {
            object hardwareVersion = DeviceSupportProvider.PluginProvider.Method("GetHardwareVersion", device, null, null);
            if (hardwareVersion != null)
            {
              key += String.Format("/{0}", hardwareVersion);
            }
            else
            {
              key += "/1";
            }
          }
          else
          {
            key += "/1";
          }
        }

        FileProperty fileProperty;
        // The lock makes the lookup and the add one step, so concurrent callers get the same
        // instance. A shared instance keeps the Device it was first built with.
        lock (Internal.Database.Database.FilePropertyCache)
        {
          if (!Internal.Database.Database.FilePropertyCache.TryGetValue(key, out fileProperty))
          {
            fileProperty = new FileProperty(property, device);
            Internal.Database.Database.FilePropertyCache.Add(key, fileProperty);
          }
        }
        return fileProperty;
      }
      else
      {
        return new FileProperty(property, device);
      }
    }

    private Device Device { get; }

    public override string ToString()
    {
      return Value;
    }

    internal void RaisePropertyChanged(object sender, EventArgs e)
    {
      RaisePropertyChanged(Name);
    }

    #region IFileProperty

    public string Value
    {
      get
      {
        if (Overridden)
        {
          return _value;
        }
        else if (DatabaseProperty.Conditions.Count > 0)
        {
          DatabaseExpression databaseExpression = Device.EvaluateConditions(DatabaseProperty.Conditions);
          if (databaseExpression != null)
          {
            return Device.FullPath(databaseExpression.Value, (int)Device.Language.Value, _fileType);
          }
          else
          {
            return BaseValue;
          }
        }
        else
        {
          return BaseValue;
        }
      }

      set
      {
        // Writes to a property that is not overridable are ignored. Once an override is set it
        // stays in effect, and a change event is raised only when the new text differs.
        if (DatabaseProperty.Overridable)
        {
          if (value != _value)
          {
            Overridden = true;
            _value = value;
            RaisePropertyChanged(Name);
          }
        }
      }
    }

    public string BaseValue => Device.FullPath(DatabaseProperty.Value, (int)Device.Language.Value, _fileType);

    #endregion IFileProperty
  }
}
