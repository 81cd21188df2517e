/*
 * Handles writes to the Elevator drive's mode property and defines which parameters are polled in
 * each mode. SetProperty first stops polling the parameters tied to the current mode, then writes
 * the new mode. On a comms link it also writes a change-mode code and resets the drive. The
 * Elevator PropertyChanged and ValueProviderInitialisation overrides call the same static list, so
 * adding and removing use one definition. Reading the property always returns null.
 */
using FenveZa.Devices;
using FenveZa.Connection;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Property
{
   [DevicePropertyMetadataAttributes("Mode", 0, 8, 9, 33, 70)]
   public class Mode : IDevicePropertyExtension
   {
      #region IDevicePropertyExtension Members

      public object GetProperty(IDevice device)
      {
         return null;
      }

      public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
      {
         // Stays false when arg1 or arg2 is not an IEnum. In that case nothing is written and
         // polling is left as it was.
         bool returnValue = false;

         if (arg1 is IEnum && arg2 is IEnum)
         {
            IEnum modeArg1 = arg1 as IEnum;
            IEnum modeArg2 = arg2 as IEnum;

            // arg3 is cast without a type check, so it must be a DefaultScope whenever both enums
            // are given.
            DefaultScope scope = (DefaultScope)arg3;

            // Must run before the mode is written, because the list is picked from device.Mode at
            // call time. Calling it afterwards would remove the new mode's set instead of the old
            // one. Nothing in this method adds a set back.
            AddRemoveModeDependentParametersOnPoll(device, false);

            if (device.ValueProvider is ICommsValueProvider)
            {
               // Set UserDriveMode parameter for real time monitoring
               if (FenveZa.Parameters.Values.ValueStatus.OK == device.Menu(1).Parameter("UserDriveMode").SetValue(new decimal(modeArg1.Value)))
               {
                  // Change mode depending which drive type used
                  long modeValue = GT8Control.ChangeModeLoadUs;

                  // arg2 picks between the LoadUs codes and the standard codes, and a Local scope
                  // picks the ExceptOptions form of each, which gives four possible codes.
                  if (modeArg2.Value == GT8Control.LoadUs)
                  {
                     if (scope == DefaultScope.Local)
                     {
                        modeValue = GT8Control.ChangeModeLoadUsExceptOptions;
                     }
                     else
                     {
                        modeValue = GT8Control.ChangeModeLoadUs;
                     }
                  }
                  else
                  {
                     if (scope == DefaultScope.Local)
                     {
                        modeValue = GT8Control.ChangeModeLoadStandardExceptOptions;
                     }
                     else
                     {
                        modeValue = GT8Control.ChangeModeLoadStandard;
                     }
                  }

                  // then write to ParameterMm00 the value of ChangeMode for the selected drive file and reset
                  if (PValue.IsValueStatusOk(device.Menu(1).Parameter("ParameterMm00").SetValue(new decimal(modeValue))))
                  {
                     // The result is the result of the reset. If either write fails, no reset
                     // happens and false is returned.
                     returnValue = device.Reset();
                  }
               }
            }
            else if (device.ValueProvider is IFileValueProvider)
            {
               // Set UserDriveMode parameter for real time monitoring
               returnValue = PValue.IsValueStatusOk(device.Menu(1).Parameter("UserDriveMode").SetValue(new decimal(modeArg1.Value)));
            }
            else
            {
               // The write status is ignored here, so providers that are neither comms nor file
               // always report success.
               device.Menu(1).Parameter("UserDriveMode").SetValue(new decimal(modeArg1.Value));

               returnValue = true;
            }
         }

         return returnValue;
      }

      /// <summary>
      /// Adds or removes, according to add, the parameters for the mode the device reports now.
      /// RFC-A and RFC-S share one list: the open-loop list plus RfcFbckMode, P1RotaryLinesPerRev
      /// and P1DeviceType. Any other mode changes nothing.
      /// </summary>
      internal static void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
      {
         IEnum modeArg1 = device.Mode;

         // device.Mode is read without a null check, so both the device and its mode must be set.
         if (modeArg1.Value == GT8Mode.OpenLoop)
         {
            ParameterMonitor.MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
            ParameterMonitor.MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
            ParameterMonitor.MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);

            // The Dio output selects get a different set of flags from the parameters above, and
            // this holds in every mode.
            ParameterMonitor.MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
            ParameterMonitor.MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
            ParameterMonitor.MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
         }
         else if (modeArg1.Value == GT8Mode.RfcA)
         {
            ParameterMonitor.MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
            ParameterMonitor.MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
            ParameterMonitor.MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
            ParameterMonitor.MonitorParameter(device, "RfcFbckMode", add, true, false, false);
            ParameterMonitor.MonitorParameter(device, "P1RotaryLinesPerRev", add, true, false, false);
            ParameterMonitor.MonitorParameter(device, "P1DeviceType", add, true, false, false);

            ParameterMonitor.MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
            ParameterMonitor.MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
            ParameterMonitor.MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
         }
         else if (modeArg1.Value == GT8Mode.RfcS)
         {
            ParameterMonitor.MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
            ParameterMonitor.MonitorParameter(device, "BackUpSupplyModeEnable", add, true, false, false);
            ParameterMonitor.MonitorParameter(device, "FullScaleCurrentKc", add, true, false, false);
            ParameterMonitor.MonitorParameter(device, "RfcFbckMode", add, true, false, false);
            ParameterMonitor.MonitorParameter(device, "P1RotaryLinesPerRev", add, true, false, false);
            ParameterMonitor.MonitorParameter(device, "P1DeviceType", add, true, false, false);

            ParameterMonitor.MonitorParameter(device, "Dio01OutputSelect", add, false, false, true);
            ParameterMonitor.MonitorParameter(device, "Dio02OutputSelect", add, false, false, true);
            ParameterMonitor.MonitorParameter(device, "Dio03OutputSelect", add, false, false, true);
         }
      }

      #endregion
   }
}
