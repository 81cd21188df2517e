using System.Collections.Generic;
using System.Linq;
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Models.Motors;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Mechanical.Motors;

namespace FenveZa.ExtendedMotorDatabase.Parameters.BaseDriveSettings
{
  /// <summary>
  /// A static helper class to apply hybrid motor fixed parameters to a device.
  /// </summary>
  internal static class HybridMotorFixedParameters
  {
    // Product codes for the drives that will have the fixed parameters applied, all others will get base values
    private static int[] SupportedGT8Drives { get; } = new int[] {
      1,
      2,
      3,
      31,
      32,
      24,
      25,
      26,
      27,
      28
    };

    /// <summary>
    /// Indicates whether the specified device should have the fixed parameter values applied.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="motor">The motor, if any.</param>
    /// <returns>True if enabled.</returns>
    internal static bool HasFixedParameters( IDevice? device, IMotor? motor )
    {
      // All three must hold. A null or non-hybrid motor, or a product outside the core list, gets
      // no fixed values.
      return device != null && motor is IHybridProcessMotor && IsCoreProduct( device );
    }

    /// <summary>
    /// Applies the fixed parameters to the <see paramref="device" /> when it has them.
    /// </summary>
    /// <param name="device">The device to apply these parameters to.</param>
    /// <param name="motor">The motor if motor selection is applicable.</param>
    /// <param name="source">The parameters to update.</param>
    internal static void ApplyFixedParameterValues( IDevice? device, IMotor? motor, IDeviceParameterAccessor? source )
    {
      if (HasFixedParameters( device, motor ))
      {
        // This is a superset of what gets written. Keys missing from the source or hidden on the
        // drive are skipped below.
        var parameters = GetParametersToUpdate( device, motor, source );
        foreach (var parameter in parameters)
        {
          var driveParameter = source?.Parameter( parameter.Key );
          if (driveParameter != null && driveParameter.Visible)
          {
            // Now clamp the value to min and max if required - some drives need minimum speed set which could exceed min/max range
            var value = parameter.Value;
            // The limits are compared as double and the value is clamped before writing. A fixed
            // 120 on a parameter whose maximum is 100 writes 100.
            if ((double)value > (double)driveParameter.Maximum)
            {
              value = driveParameter.Maximum;
            }
            else if ((double)value < (double)driveParameter.Minimum)
            {
              value = driveParameter.Minimum;
            }

            driveParameter.Value = value;
          }
        }
      }
    }

    // Parameters to overwrite with FIXED value.
    // Note that the dictionary here contains all the parameters that MIGHT be modified - some of them are filtered out when applied
    // so it might be that none of them will actually be written to the drive as they are not visible
    internal static Dictionary<string, PValue> GetParametersToUpdate( IDevice? device, IMotor? motor, IDeviceParameterAccessor? source )
    {
      // Stays empty when the device and motor do not qualify.
      var paramsToUpdate = new Dictionary<string, PValue>();

      if (HasFixedParameters( device, motor ))
      {
        // These params will be updated for all supported drives
        paramsToUpdate.Add( "SensorlessModeFilter", new PValue( 4 ) );
        // Add throws on a duplicate key, so each name may appear only once in this block. The GT8
        // branch below uses the indexer to replace FluxControlGain for that reason.
        paramsToUpdate.Add( "P1ThermistorFaultDetect", new PValue( 0 ) );
        paramsToUpdate.Add( "MotorCurrentLimit", new PValue( 120 ) );
        paramsToUpdate.Add( "RegCurrentLimit", new PValue( 120 ) );
        paramsToUpdate.Add( "SymmCurrentLimit", new PValue( 120 ) );
        paramsToUpdate.Add( "ThermalProtectionMode", new PValue( 4 ) );
        paramsToUpdate.Add( "UserCurrentMaxScale", new PValue( 120 ) );
        paramsToUpdate.Add( "MaxSwitchingFrequency", new PValue( 1 ) );
        paramsToUpdate.Add( "EnableHighSpeedMode", new PValue( 2 ) );
        paramsToUpdate.Add( "FluxControlGain", new PValue( 0.1M ) );
        paramsToUpdate.Add( "MinimumSwFrequency", new PValue( 1 ) );
        paramsToUpdate.Add( "VoltageHeadroom", new PValue( 5 ) );
        paramsToUpdate.Add( "SaliencyTorqueControl", new PValue( 3 ) );
        paramsToUpdate.Add( "InvertedSaturationCharacteristic", new PValue( 1 ) );
        paramsToUpdate.Add( "LowSpeedSensorlessModeCurrent", new PValue( 60 ) );
        paramsToUpdate.Add( "StopMode", new PValue( 1 ) );


        // These params will be updated for GT8 devices based on whether they are RFC or closed Loop
        if (IsGT8Applicable( device ))
        {
          paramsToUpdate.Add( "RampRateUnits", new PValue( 1 ) );
          paramsToUpdate.Add( "AccelRate1", new PValue( 20 ) );
          paramsToUpdate.Add( "DecelRate1", new PValue( 20 ) );
          paramsToUpdate.Add( "SpeedCtlKp1", new PValue( 0.03M ) );
          paramsToUpdate.Add( "SpeedCtlKi1", new PValue( 0.1M ) );
          paramsToUpdate.Add( "CurrentRefFilter1Tc", new PValue( 1 ) );
          paramsToUpdate.Add( "AnalogueInput3Mode", new PValue( 7 ) );

          // This sensorless check ignores drive mode and treats a hidden feedback parameter as not
          // sensorless, unlike the rated-current check.
          if (IsSensorLess( source ))
          {
            paramsToUpdate.Add( "P1ErrorDetectionLevel", new PValue( 0 ) );
            paramsToUpdate.Add( "RfcLowSpeedMode", new PValue( 0 ) );
            paramsToUpdate.Add( "HoldZeroSpeed", new PValue( 0 ) );
          }
          else
          {
            // This overwrites the 0.1 set above with 1 for GT8 drives that are not sensorless.
            paramsToUpdate["FluxControlGain"] = new PValue( 1 );
            paramsToUpdate.Add( "HoldZeroSpeed", new PValue( 1 ) );
          }
        }
        else if (IsF600( device ) || IsF300( device ) || IsH300( device ))
        {
          paramsToUpdate.Add( "CurrentRefFilter1Tc", new PValue( 1 ) );
          paramsToUpdate.Add( "RfcLowSpeedMode", new PValue( 0 ) );
          paramsToUpdate.Add( "HoldZeroSpeed", new PValue( 0 ) );
          paramsToUpdate.Add( "AnalogueInput2Mode", new PValue( 7 ) );
          paramsToUpdate.Add( "AnalogueInput2Destination", new PValue( 0 ) );
        }
      }

      return paramsToUpdate;
    }

    private static bool IsSensorLess( IDeviceParameterAccessor? source )
    {
      var sensorless = source?.Parameter( "RfcFbckMode" );
      if (sensorless != null && sensorless.Visible)
      {
        var value = sensorless.Value.AsInt;
        // Values 1 and 3 count as sensorless, the same rule the rated-current mapping uses.
        return value == 1 || value == 3;
      }

      return false;
    }

    /// <summary>
    /// Indicates if the specified device is a core drive that the fixed parameters are applied to.
    /// </summary>
    /// <param name="device">The device to check.</param>
    /// <returns>True if it is.</returns>
    private static bool IsCoreProduct( IDevice device )
    {
      return IsGT8Applicable( device ) || IsF600( device ) || IsF300( device ) || IsH300( device );
    }

    private static bool IsF600( IDevice? device ) => Products.IsOneOf( device?.Classifier, 23 );
    private static bool IsF300( IDevice? device ) => Products.IsOneOf( device?.Classifier, 11 );
    private static bool IsH300( IDevice? device ) => Products.IsOneOf( device?.Classifier, 10 );
    /// <summary>
    /// The null-forgiving access depends on the device already being non-null. Within this class,
    /// every path reaches here only after HasFixedParameters has checked it.
    /// </summary>
    private static bool IsGT8Applicable( IDevice? device ) => SupportedGT8Drives.Any( prod => Products.IsOneOf( device!.Classifier, prod ) );
  }
}
