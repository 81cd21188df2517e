using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.DeviceSupport.Devices.Internal.ModelParsers;
using FenveZa.DeviceSupport.Devices.NvStorage;
using FenveZa.Identification;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using System.Globalization;
using FenveZa.ExtensionMethods;
using NLog;

namespace FenveZa.DeviceSupport.Devices
{
  /// <seealso cref="FenveZa.Devices.IDeviceProvider" />
  /// <seealso cref="System.IDisposable" />
  public class DeviceProvider : FenveZa.Devices.IDeviceProvider, IDisposable
  {
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    internal DeviceProvider() { }

    #region IDeviceProvider

    /// <summary>
    /// Returns a list of classifier families with families defined by the range of products produced.
    /// Classifier families are sorted by relevance where possible, with main or primary families, 
    /// such as inverters, closer to the start of the list.
    /// </summary>
    /// <returns>A collection of classifier families.</returns>
    public IEnumerable<IClassifier> Families()
    {
      return Internal.Database.Database.GetFamilies();
    }

    /// <summary>
    /// Returns a list of classifiers that describe the products available below all classifier 
    /// families.
    /// </summary>
    /// <returns>A collection of classifier products.</returns>
    public IEnumerable<IClassifier> Products()
    {
      List<IClassifier> products = new List<IClassifier>();

      try
      {
        foreach (IClassifier family in Families())
        {
          products.AddRange(Products(family));
        }
      }
      catch (DeviceProviderException)
      {
      }
      catch (Exception e)
      {
        Log.Error("Failed Products: " + e.Message, TraceEventType.Error);
      }

      return products;
    }

    /// <summary>
    /// Returns a list of classifiers that can describe the products available below the classifier 
    /// family. If no classifier family is provided, null is returned.
    /// </summary>
    /// <param name="family">A classifier that defines the family.</param>
    /// <returns>A collection of classifier products.</returns>
    public IEnumerable<IClassifier> Products(IClassifier family)
    {
      try
      {
        // A null family makes the property access throw, which is logged below, and null is
        // returned in that case too.
        if (family.Family == null)
        {
          throw new DeviceProviderException("Invalid classifier family", TraceEventType.Error,
            DeviceProviderException.EventId.Classifier);
        }

        return Internal.Database.Database.GetProducts(family);
      }
      catch (DeviceProviderException)
      {
      }
      catch (Exception e)
      {
        Log.Error("Failed Products: " + e.Message, TraceEventType.Error);
      }

      return null;
    }

    /// <summary>
    /// Returns a collection of classifiers that describe the versions available below all 
    /// classifier families and products.
    /// </summary>
    /// <returns>A collection of classifier versions.</returns>
    public IEnumerable<IClassifier> Versions()
    {
      List<IClassifier> versions = new List<IClassifier>();

      try
      {
        foreach (IClassifier family in Families())
        {
          foreach (IClassifier product in Products(family))
          {
            versions.AddRange(Versions(product));
          }
        }
      }
      catch (DeviceProviderException)
      {
      }
      catch (Exception e)
      {
        Log.Error("Failed Versions: " + e.Message, TraceEventType.Error);
      }

      return versions;
    }

    /// <summary>
    /// Returns a collection of classifiers that can describe the versions available below the 
    /// classifier family and product. If no classifier family or product is provided, null is 
    /// returned.
    /// </summary>
    /// <param name="product">A an identifier defining classifier family and product for 
    /// which a collection of product versions is required.</param>
    /// <returns>A collection of classifier versions.</returns>
    public IEnumerable<IClassifier> Versions(IClassifier product)
    {
      try
      {
        if (product.Family == null)
        {
          throw new DeviceProviderException("Invalid classifier family", TraceEventType.Error,
            DeviceProviderException.EventId.Classifier);
        }
        if (product.Product == null)
        {
          throw new DeviceProviderException("Invalid classifier product", TraceEventType.Error,
            DeviceProviderException.EventId.Classifier);
        }

        return Internal.Database.Database.GetVersions(product);
      }
      catch (DeviceProviderException)
      {
      }
      catch (Exception e)
      {
        Log.Error("Failed Versions: " + e.Message, TraceEventType.Error);
      }

      return null;
    }

    public IClassifier GetClassifier(int familyValue, int productValue, System.Version versionValue)
    {
      return GetClassifier(familyValue, productValue, versionValue.ToPaddedInteger());
    }

    public IClassifier GetClassifier(int familyValue, int productValue, int versionValue = 0)
    {
      IClassifier classifierToReturn = null;
      try
      {
        foreach (IClassifier family in Families())
        {
          if (family.Family.Value == familyValue)
          {
            foreach (IClassifier product in Products(family))
            {
              if (product.Product.Value == productValue)
              {
                int version = 0;

                // If Products or Versions returns null, the foreach throws into the general catch,
                // which logs and returns whatever was chosen so far.
                foreach (IClassifier versionClassifier in Versions(product))
                {
                  if (versionClassifier.Version.Value > version)
                  {
                    classifierToReturn = versionClassifier;
                    version = versionClassifier.Version.Value;
                  }
                  // A nonzero requested version that exists wins and stops the scan. Otherwise the
                  // highest positive version is returned, so entries at zero or below are never
                  // chosen.
                  if (versionClassifier.Version.Value == versionValue && versionValue != 0)
                  {
                    // If we are using specific version that we don't
                    //  want to search for more.
                    classifierToReturn = versionClassifier;
                    break;
                  }
                }
                // Only the first product with a matching value is searched, and the family break
                // below does the same for families.
                break;
              }
            }
            break;
          }
        }
      }
      catch (DeviceProviderException)
      {
      }
      catch (Exception e)
      {
        Log.Error("Failed GetClassifier: " + e.Message, TraceEventType.Error);
      }
      return classifierToReturn;
    }

    public IClassifier GetClassifierForFirmware(int familyValue, int productValue, int firmwareVersion)
    {
      IClassifier classifierToReturn = null;
      try
      {
        Log.Info("GetClassifierForFirmware: Search for Family:" + familyValue + ", Product:" + productValue + ", FirmwareVersion:" + firmwareVersion);
        foreach (IClassifier family in Families())
        {
          if (family.Family.Value == familyValue)
          {
            Log.Info("GetClassifierForFirmware: Found Family:" + familyValue);
            foreach (IClassifier product in Products(family))
            {
              if (product.Product.Value == productValue)
              {
                Log.Info("GetClassifierForFirmware: Found Product:" + productValue);
                int version = 0;

                foreach (IClassifier versionClassifier in Versions(product))
                {
                  Log.Info("GetClassifierForFirmware: Try to match Version:" + versionClassifier.Version.Value + ", FirmwareVersion:" + versionClassifier.FirmwareVersion + " to FirmwareVersion:" + firmwareVersion);
                  // Firmware matching applies only when both the request and the entry carry
                  // firmware. Entries without it fall to the version-only branch below.
                  if (firmwareVersion > 0 && versionClassifier.FirmwareVersion > 0)
                  {
                    // An entry newer than the requested firmware is taken only when nothing is
                    // chosen yet. Later entries at or below the request replace a chosen entry
                    // only if the chosen entry is newer than the request or their firmware is higher,
                    // and equal firmware is settled by the higher Version.Value.
                    if (versionClassifier.FirmwareVersion <= firmwareVersion || classifierToReturn == null)
                    {
                      if (classifierToReturn == null || classifierToReturn.FirmwareVersion == 0 || classifierToReturn.FirmwareVersion > firmwareVersion)
                      {
                        Log.Info("GetClassifierForFirmware: Found Version:" + versionClassifier.Version.Value + ", FirmwareVersion:" + versionClassifier.FirmwareVersion);
                        classifierToReturn = versionClassifier;
                        version = versionClassifier.Version.Value;
                      }
                      else if (versionClassifier.FirmwareVersion > classifierToReturn.FirmwareVersion)
                      {
                        Log.Info("GetClassifierForFirmware: Found Version:" + versionClassifier.Version.Value + ", FirmwareVersion:" + versionClassifier.FirmwareVersion);
                        classifierToReturn = versionClassifier;
                        version = versionClassifier.Version.Value;
                      }
                      else if (versionClassifier.FirmwareVersion == classifierToReturn.FirmwareVersion)
                      {
                        Log.Info("GetClassifierForFirmware: Found Version:" + versionClassifier.Version.Value + ", FirmwareVersion:" + versionClassifier.FirmwareVersion);
                        if (versionClassifier.Version.Value > version)
                        {
                          classifierToReturn = versionClassifier;
                          version = versionClassifier.Version.Value;
                        }
                      }
                    }
                  }
                  else if (versionClassifier.Version.Value > version)
                  {
                    // A version-only pick never displaces an entry chosen by firmware unless no
                    // firmware was requested. For example, with a request of 5 and entries with
                    // firmware 3, 6 and 4 in that order, 3 is taken, 6 is skipped and 4 replaces
                    // 3.
                    if (classifierToReturn == null || classifierToReturn.FirmwareVersion == 0 || firmwareVersion == 0)
                    {
                      Log.Info("GetClassifierForFirmware: Found Version:" + versionClassifier.Version.Value + ", FirmwareVersion:" + versionClassifier.FirmwareVersion);
                      classifierToReturn = versionClassifier;
                      version = versionClassifier.Version.Value;
                    }
                  }
                }
                break;
              }
            }
            break;
          }
        }
      }
      catch (DeviceProviderException)
      {
      }
      catch (Exception e)
      {
        Log.Error("Failed GetClassifier: " + e.Message, TraceEventType.Error);
      }
      if (classifierToReturn != null)
        Log.Info("GetClassifierForFirmware: Return Family:" + classifierToReturn.Family.Value + ", Product:" + classifierToReturn.Product.Value + ", Version:" + classifierToReturn.Version.Value + ", FirmwareVersion:" + classifierToReturn.FirmwareVersion);
      return classifierToReturn;
    }

    /// <summary>
    /// Returns a device with no unconfigured personality, and zero configured personalities.
    /// Parameters are are not defined and available, and identification is not associatable.
    /// </summary>
    /// <returns>An empty unidentified device.</returns>
    public IDevice GetDevice()
    {
      IDevice result = new Device();
      ((Device)result).ConfigurationState = ConfigurationState.Undefined;
      return result;
    }

    /// <summary>
    /// Returns a device with unconfigured personality defined by the classifier. Parameters are are
    /// defined and available, and identification is possible with one personality.
    /// </summary>
    /// <param name="classifier">The classifier for the device</param>
    /// <returns>A single configured identified device.</returns>
    public IDevice GetDevice(IClassifier classifier)
    {
      if (classifier == null)
      {
        Log.Warn($"GetDevice(IClassifier classifier) - Unable to identify device, returning as unidentified");
        return GetDevice();
      }

      IDevice result = new Device();
      ((Device) result).ConfigurationState = ConfigurationState.Undefined;
      ((Device) result).DatabaseDevice = Internal.Database.Database.GetDevice(classifier);
      // The device reaches ModelMode only when the database holds a device for the classifier.
      // Otherwise it stays Undefined but still gets a language.
      if (((Device) result).DatabaseDevice != null)
        ((Device) result).ConfigurationState = ConfigurationState.ModelMode;

      int languageLcid = DeviceSupportProvider.LanguageLCID;
            result.Language = DatabaseEnum.GetEnum(languageLcid, CultureInfo.GetCultureInfo(languageLcid).EnglishName);

      return result;
    }

    /// <summary>
    /// Returns the unconfigured model defined by the classifier and identifier.
    /// </summary>
    /// <param name="classifier">The product for which the device model is requested.</param>
    /// <param name="id">The id of the model.</param>
    /// <returns>A device model.</returns>
    public IModel GetModel(IClassifier classifier, long id)
    {
      return new Model(Internal.Database.Database.GetDeviceModel(classifier, id), null);
    }

    /// <summary>
    /// Gets or sets the language LCID id.
    /// </summary>
    /// <value>
    /// The LCID of the language .
    /// </value>
    public int Lcid
    {
      // Backed by a static setting, so a change affects every provider and every device created
      // afterwards.
      get { return DeviceSupportProvider.LanguageLCID; }
      set { DeviceSupportProvider.LanguageLCID = value; }
    }

    public void RefreshContent()
    {
      Internal.Database.Database.RefreshContent();
    }

    public void ClearCache()
    {
      Internal.Database.Database.ClearCache();
    }
    public IDictionary<string, string> GetProviderInfo()
    {
      return Internal.Database.Database.GetCacheCounts();
    }

    #endregion IDeviceProvider

    #region IDisposable

    public void Dispose()
    {
      // The cache is static, so disposing any provider clears it for all of them.
      Internal.Database.Database.ClearCache();
    }

    #endregion IDisposable

    public IDevice GetDevice(int family, int derivative)
    {
      // Version 0 asks for the highest available version.
      IClassifier classifier = GetClassifier(family, derivative, 0);
      if (classifier == null)
        return null;
      return GetDevice(classifier);
    }

    public IDevice GetDevice(ICommsNodeIdentification id)
    {
      if (id == null)
      {
        Log.Warn($"GetDevice(ICommsNodeIdentification id) - Unable to identify device, returning as unidentified");
        return GetDevice();
      }

      IClassifier classifier = GetClassifier(id.DeviceIdentification.ProductType, id.DeviceIdentification.DriveDerivative);
      // No matching classifier gives null here, whereas a null id gives an unidentified device.
      if (classifier == null) return null;
      return GetDevice(classifier);
    }

    /// <summary>
    /// Returns a device created from a parameter file that may be one of several file types.
    /// </summary>
    /// <param name="parameterFile">A parameter file from which to load the device.</param>
    /// <returns>An identified device or unidentified device, depending on the state of the parameter
    /// file.</returns>
    /// <seealso cref="FenveZa.Parameters.IParameterFile" />
    /// <remarks>If the parameter file is unidentified, return an unidentified device.</remarks>
    public IDevice GetDevice(IParameterFile parameterFile)
    {
      if (parameterFile == null)
      {
        Log.Warn($"GetDevice(IParameterFile parameterFile) - Unable to identify device, returning as unidentified");
        return GetDevice();
      }

      if (parameterFile.FileType == FenveZa.Parameters.ParameterFileType.System)
        throw new NotImplementedException();
      IDevice devicee = DeviceSupportProvider.DeviceProvider.GetDevice(parameterFile.Classifier);
      devicee.OpenValueProvider(parameterFile);
      // Only project and snapshot files also call UpdateFromDevice with configuration, groups and
      // parameters. Other types return after the value provider is opened.
      switch (parameterFile.FileType)
      {
        case FenveZa.Parameters.ParameterFileType.Project:
        case FenveZa.Parameters.ParameterFileType.Snapshot:
          parameterFile.UpdateFromDevice(devicee, ParameterFileUpdateOptions.IncludeConfiguration | ParameterFileUpdateOptions.IncludeGroups | ParameterFileUpdateOptions.IncludeParameters);
          break;
      }
      return devicee;
    }

    public IDevice GetDevice(NvParameterData nvData)
    {
      if (nvData == null)
        return null;

      // We need to convert the database version (e.g. XX.03) into a driver version that can be used to identify the database
      // (e.g. XX.03.00.xx)
      int databaseVersion = (nvData.DatabaseVersion >> 8) * 1000000 + (nvData.DatabaseVersion & 0xff) * 10000;

      // Create a classifier of the majority of the information
      Classifier classifier = new Classifier(nvData.FamilyId, nvData.DerivativeId, databaseVersion);

      // Let the device provider try to populate this with the closest device available to us.
      IDevice device = DeviceSupportProvider.DeviceProvider.GetDevice(classifier);

      if (device == null || device.Classifier == null)
        return null;

      // Check database version matches that which was requested.
      if (device.Classifier.Version.Value / 10000 != databaseVersion / 10000)
      {
        Log.Warn($"CreateDevice from NVData can't find matching device major version. Wants={databaseVersion}, Nearest={device.Classifier.Version.Value}");
        return null;
      }

      // Set optional fields where the database provides them
      IModel model = null;
      // A model code of 0 is treated as not stored, so the code lookup is skipped.
      if (nvData.ModelCode != 0)
        model = device.Models.FirstOrDefault(m => m.Value == nvData.ModelCode);

      // If the model could not be found by the code from the NVM then fail over
      // to looking at the voltage and heavy duty rating

      if (model == null)
        model = device.Models.FirstOrDefault(m =>
          m.Voltage == nvData.ActualVoltage &&
          Decimal.Parse(m.HDDriveRatedCurrentA, CultureInfo.InvariantCulture) == nvData.HeavyDutyCurrentRating
        );

      // Now we have found the correct model, let the device use it, as we have positive identification.
      if (model != null)
      {
        device.Model = model;
        Log.Debug("CreateDevice from NVData: Found model {0}", device.Model);
      }
      else
      {
        Log.Warn("CreateDevice from NVData: Failed to find matching model");
      }

      // Zero leaves the device default in place, and a stored value with no matching mode or
      // region also keeps the current one.
      if (nvData.DriveMode > 0)
        device.Mode = device.Modes.FirstOrDefault(m => m.Value == nvData.DriveMode) ?? device.Mode;

      if (nvData.DefaultsLastLoaded > 0)
        device.Region = device.Regions.FirstOrDefault(m => m.Value == nvData.DefaultsLastLoaded) ?? device.Region;
      return device;
    }

    public IParameters GetParameters(string binaryDatabase, IDeviceConfiguration config)
    {
      return GetParameters(File.ReadAllBytes(binaryDatabase), config);
    }

    public IParameters GetParameters(Stream stream, IDeviceConfiguration config)
    {
      // Reads from the stream's current position to its end and buffers everything in memory. The
      // caller still owns and disposes the stream.
      using (MemoryStream memStream = new MemoryStream())
      {
        stream.CopyTo(memStream);
        return GetParameters(memStream.ToArray(), config);
      }
    }

    public IParameters GetParameters(byte[] binaryDatabase, IDeviceConfiguration config)
    {
      ParameterDatabase parameters = FenveZa.Parameters.ParameterManager.CreateParameterDatabase(binaryDatabase, null);
      if (parameters != null)
      {
        // Normally ConfigureParameters will be called from outside DeviceManager with correct mode and region
        // but it should be possible to call it from inside DeviceManager.GetDevice too in which case
        // the passed in values are "don't care" anyway.
        parameters.SetMode((int) config.Mode.Value);
        parameters.SetRegion((int) config.Region.Value);
        parameters.SetVoltageRating(config.Model.Voltage);
        return (IParameters)parameters;
      }
      return null;
    }
  }
}
