namespace FenveZa.Database.LANTERIXPlugins.Property
{
    using System.ComponentModel;
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Properties;

    /// <summary>
    /// Device property extension for "Mode" of the LANTERIX drives, written after the GT8 plug-ins' Mode (137): a
    /// mode change writes the user drive mode, asks for the change-mode defaults load and resets the drive. The
    /// mode-dependent parameters are those the GT8 plug-ins watch in RFC-S, the only LANTERIX mode
    /// (<see cref="GT8LanterixMode"/>); the LANTERIX list itself is given nowhere in the tree.
    /// </summary>
    [DatabaseClient.DevicePropertyMetadataAttributes("Mode")]
    public class Mode : DatabaseClient.IDevicePropertyExtension
    {
        // Parameter name, then whether its change raises the variable, unit and destination events.
        private static readonly (string Name, bool Variable, bool Unit, bool Destination)[] RfcSParameters =
        {
            ("MaxReferenceClamp", true, false, false), ("MinReferenceClamp", true, false, false),
            ("NegReferenceClampEnable", true, false, false), ("BipolarReferenceEnable", true, false, false),
            ("RampRateUnits", true, false, false), ("RfcFbckMode", true, false, false),
            ("P1RotaryLinesPerRev", true, false, false), ("P1DeviceType", true, false, false),
            ("P1LinearLinePitch", true, false, false), ("P1PolePitch", true, false, false),
            ("P1ResolverPoles", true, false, false), ("UserCurrentMaxScale", true, false, false),
            ("BackUpSupplyModeEnable", true, false, false), ("SelectMotor2Parameters", true, false, false),
            ("MaxRatedCurrent", true, false, false), ("FullScaleCurrentKc", true, false, false),
            ("M2MaxReferenceClamp", true, false, false), ("M2MinReferenceClamp", true, false, false),
            // These feed the linear/rotary test of UnitConversion.
            ("LinearSpeedSelect", false, true, false), ("SensorlessModeActive", false, true, false),
            ("MotorControlFbck", false, true, false), ("P2LinearFeedback", false, true, false),
            ("P1LinearFeedback", true, true, false),
            ("Dio01OutputSelect", false, false, true), ("Dio02OutputSelect", false, false, true),
            ("Dio03OutputSelect", false, false, true)
        };

        public object GetProperty(IDevice device)
        {
            // Read from the device upon poll.
            return null;
        }

        /// <summary>
        /// arg1 is the target mode, arg2 the mode being left, arg3 the <see cref="DefaultScope"/>.
        /// </summary>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            if (!(arg1 is IEnum targetMode) || !(arg2 is IEnum mode))
            {
                return false;
            }

            DefaultScope scope = (DefaultScope)arg3;
            AddRemoveModeDependentParametersOnPoll(device as Device, false);
            IParameter userDriveMode = device.Menu(11).Parameter("UserDriveMode");

            switch (device.ValueProvider)
            {
                case ICommsValueProvider _:
                    if (userDriveMode.SetValue(targetMode.Value) != ValueStatus.Ok)
                    {
                        return false;
                    }

                    // The defaults family follows the mode being left, as for the GT8 drives.
                    bool exceptOptions = scope == DefaultScope.ExceptOptions;
                    long loadType = mode.Value == GT8Control.LoadUs
                        ? (exceptOptions ? GT8Control.ChangeModeLoadUsExceptOptions : GT8Control.ChangeModeLoadUs)
                        : (exceptOptions ? GT8Control.ChangeModeLoadStandardExceptOptions : GT8Control.ChangeModeLoadStandard);
                    return PValue.IsValueStatusOk(device.Menu(11).Parameter("ParameterMm00").SetValue(loadType)) && device.Reset();

                case IFileValueProvider _:
                    return PValue.IsValueStatusOk(userDriveMode.SetValue(targetMode.Value));

                default:
                    userDriveMode.SetValue(targetMode.Value);
                    return true;
            }
        }

        /// <summary>
        /// Attaches (or detaches) the device's variable, unit and destination events to the value changes of the
        /// parameters that depend on the drive's mode; removal must run in the mode the add ran in.
        /// </summary>
        internal static void AddRemoveModeDependentParametersOnPoll(Device device, bool add)
        {
            if (device?.Mode == null || device.Mode.Value != GT8LanterixMode.RfcS)
            {
                return;
            }

            foreach (var monitored in RfcSParameters)
            {
                IParameter parameter = device.Parameter(monitored.Name);
                IProperty value = parameter != null && parameter.Visible ? parameter.Property(PropertyNames.Value) : null;
                if (value == null)
                {
                    continue;
                }

                PropertyChangedEventHandler[] handlers =
                {
                    monitored.Variable ? device.RaiseVariableEvent : null,
                    monitored.Unit ? device.RaiseUnitEvent : null,
                    monitored.Destination ? device.RaiseDestinationEvent : null
                };
                foreach (var handler in handlers)
                {
                    if (handler != null && add)
                    {
                        value.PropertyChanged += handler;
                    }
                    else if (handler != null)
                    {
                        value.PropertyChanged -= handler;
                    }
                }

                parameter.SetMonitoring(device, add);
            }
        }
    }
}
