/*
 * Lets the HS mode be written and manages which parameters are watched in the current mode.
 * SetProperty drops the watches that belong to the mode the device is in now. It then writes the
 * first enum's value to UserDriveMode in menu 11, and judges success by the kind of value provider
 * the device has. AddRemoveModeDependentParametersOnPoll, also called from the HS PropertyChanged
 * method, subscribes or unsubscribes a fixed parameter list, but only in open-loop mode.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using System.Threading;

namespace FenveZa.DeviceSupport.Olympian.Plugins.HS.Property
{
    [DevicePropertyMetadataAttributes(LabelId.Property.Mode, 1, (int)Family.HS)]
    public class Mode : IDevicePropertyExtension
    {
        public object GetProperty(IDevice device)
        {
            return default;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            var propertyOk = false;
            // A call where arg1 or arg2 is not an IEnum changes nothing and returns false.
            if (arg1 is IEnum enumeration1Value && arg2 is IEnum enumeration2Value)
            {
                var region = enumeration1Value;
                var regionValue = enumeration2Value;
                // arg3 must be a boxed DefaultScope; a null or a value of another type makes this
                // cast throw before anything is changed.
                var scope = (DefaultScope)arg3;
                PendingRegion.Region = null;
                PendingRegion.Scope = 0;
                // Watches are removed while device.Mode still holds the old mode, because the
                // helper decides from the current mode. After the write, a device leaving open
                // loop would fail that check and keep its handlers.
                AddRemoveModeDependentParametersOnPoll(device, false);
                if (device.ValueProvider is Parameters.Values.ICommsValueProvider)
                {
                    // Stored before the write, so they stay set even if the write or reset fails.
                    // The result is then the return of device.Reset, or false when the write
                    // status is not Ok.
                    PendingRegion.Region = regionValue;
                    PendingRegion.Scope = scope;
                    var attempt = device.Menu(11).Parameter(nameof(LabelId.Parameter.Name.UserDriveMode)).SetValue(region.Value);
                    if (attempt == ValueStatus.Ok)
                    {
                        propertyOk = device.Reset();
                    }

                    // The 2000 ms pause runs whether or not the write and reset succeeded.
                    Thread.Sleep(2000);
                }
                else if (device.ValueProvider is Parameters.Values.IFileValueProvider)
                {
                    var attempt = device.Menu(11).Parameter(nameof(LabelId.Parameter.Name.UserDriveMode)).SetValue(region.Value);
                    // For a file provider no reset is made, and success is whatever
                    // PValue.IsValueStatusOk says of the write status.
                    propertyOk = Parameters.Values.PValue.IsValueStatusOk(attempt);
                }
                else
                {
                    // For any other provider the write's status is ignored and the call reports
                    // success.
                    device.Menu(11).Parameter(nameof(LabelId.Parameter.Name.UserDriveMode)).SetValue(region.Value);
                    propertyOk = true;
                }
            }

            return propertyOk;
        }

        internal static void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            // For any mode other than OpenLoop (1), including RfcA (2), this does nothing on both
            // add and remove.
            if (device.Mode.Value == OlympianMode.OpenLoop)
            {
                // Each parameter in this list passes the variable event only. Several of them are
                // the parameters the HS variable classes read for their limits, so a change to one
                // of them re-raises the variable event.
                ParameterMonitor.MonitorParameter(device, nameof(LabelId.Parameter.Name.MaxReferenceClamp), add, true, false, false);
                ParameterMonitor.MonitorParameter(device, nameof(LabelId.Parameter.Name.MinReferenceClamp), add, true, false, false);
                ParameterMonitor.MonitorParameter(device, nameof(LabelId.Parameter.Name.NegReferenceClampEnable), add, true, false, false);
                ParameterMonitor.MonitorParameter(device, nameof(LabelId.Parameter.Name.BipolarReferenceEnable), add, true, false, false);
                ParameterMonitor.MonitorParameter(device, nameof(LabelId.Parameter.Name.RampRateUnits), add, true, false, false);
                ParameterMonitor.MonitorParameter(device, nameof(LabelId.Parameter.Name.UserCurrentMaxScale), add, true, false, false);
                ParameterMonitor.MonitorParameter(device, nameof(LabelId.Parameter.Name.SelectMotor2Parameters), add, true, false, false);
                ParameterMonitor.MonitorParameter(device, nameof(LabelId.Parameter.Name.MaxRatedCurrent), add, true, false, false);
                ParameterMonitor.MonitorParameter(device, nameof(LabelId.Parameter.Name.FullScaleCurrentKc), add, true, false, false);
                ParameterMonitor.MonitorParameter(device, nameof(LabelId.Parameter.Name.M2MaxReferenceClamp), add, true, false, false);
                ParameterMonitor.MonitorParameter(device, nameof(LabelId.Parameter.Name.M2MinReferenceClamp), add, true, false, false);
                // The two DIO mode parameters also get the destination event.
                ParameterMonitor.MonitorParameter(device, nameof(LabelId.Parameter.Name.Dio01Mode), add, true, false, true);
                ParameterMonitor.MonitorParameter(device, nameof(LabelId.Parameter.Name.Dio02Mode), add, true, false, true);
            }
        }
    }
}
