/*
 * Works out the ceiling of VM_ACCEL_RATE from the drive mode and several menu parameters, with a
 * floor of 0. Open-loop and RFC modes start at 3200. When RampRateUnits is set, they scale 3200 by
 * the active motor's maximum reference clamp. Any other mode starts from 0. Every path then goes
 * through VariableCommon.Clamp with 3200 and 0.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;
using FenveZa.Parameters.Values;
using FenveZa.Menus;


namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_ACCEL_RATE")]
    public class AccelerationRate : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal accelerationRateMaximum;

            accelerationRateMaximum = default(decimal);

            // The mode is read once, so each comparison below sees the same value.
            long mode = device.Mode.Value;

            if (mode == GT8Mode.OpenLoop)
            {
                accelerationRateMaximum = new decimal(3200);

                IMenu menuModeOpenLoop = device.Menu(2);
                IMenu menuMotor2Parameters = device.Menu(11);
                PValue valueRampRateUnits = menuModeOpenLoop.Parameter("RampRateUnits").Value;
                PValue valueSelectMotor2Parameters = menuMotor2Parameters.Parameter("SelectMotor2Parameters").Value;

                // If either status check fails, or RampRateUnits is false, the 3200 start value is
                // kept.
                if (valueRampRateUnits.StatusOk
                    && valueSelectMotor2Parameters.StatusOk)
                {
                    if (valueRampRateUnits.AsBool)
                    {
                        if (!valueSelectMotor2Parameters.AsBool)
                        {
                            // Motor 1 uses MaxReferenceClamp from menu 1. For example, a clamp of
                            // 50 gives 3200 * 50 / 100 = 1600.
                            PValue valueMaxReferenceClamp1 = device.Menu(1).Parameter("MaxReferenceClamp").Value;

                            if (valueMaxReferenceClamp1.StatusOk)
                            {
                                accelerationRateMaximum = new decimal(3200) * valueMaxReferenceClamp1.Value / new decimal(100);
                            }
                        }
                        else
                        {
                            // The null-conditional chain turns a missing menu 21 or parameter into
                            // a ParameterNotFound PValue. The StatusOk test then decides, instead
                            // of a null dereference.
                            PValue valueMaxReferenceClamp2 = device.Menu(21)?.Parameter("M2MaxReferenceClamp")?.Value ?? new PValue(ValueStatus.ParameterNotFound);

                            if (valueMaxReferenceClamp2.StatusOk)
                            {
                                accelerationRateMaximum = new decimal(3200) * valueMaxReferenceClamp2.Value / new decimal(100);
                            }
                        }
                    }
                }
            }
            else if (mode == GT8Mode.RfcA
                     || mode == GT8Mode.RfcS)
            {
                // RFC modes read the same parameters but divide by 1000 instead of 100. A clamp of
                // 1500 gives 3200 * 1500 / 1000 = 4800 before the Clamp call.
                accelerationRateMaximum = new decimal(3200);

                IMenu menuModeOpenLoop = device.Menu(2);
                IMenu menuMotor2Parameters = device.Menu(11);
                PValue valueRampRateUnits = menuModeOpenLoop.Parameter("RampRateUnits").Value;
                PValue valueSelectMotor2Parameters = menuMotor2Parameters.Parameter("SelectMotor2Parameters").Value;

                if (valueRampRateUnits.StatusOk
                    && valueSelectMotor2Parameters.StatusOk)
                {
                    if (valueRampRateUnits.AsBool)
                    {
                        if (!valueSelectMotor2Parameters.AsBool)
                        {
                            PValue valueMaxReferenceClamp1 = device.Menu(1).Parameter("MaxReferenceClamp").Value;

                            if (valueMaxReferenceClamp1.StatusOk)
                            {
                                accelerationRateMaximum = new decimal(3200) * valueMaxReferenceClamp1.Value / new decimal(1000);
                            }
                        }
                        else if (valueSelectMotor2Parameters.AsBool)
                        {
                            PValue valueMaxReferenceClamp2 = device.Menu(21)?.Parameter("M2MaxReferenceClamp")?.Value ?? new PValue(ValueStatus.ParameterNotFound);

                            if (valueMaxReferenceClamp2.StatusOk)
                            {
                                accelerationRateMaximum = new decimal(3200) * valueMaxReferenceClamp2.Value / new decimal(1000);
                            }
                        }
                    }
                }
            }

            // Clamp gets the value by reference with 3200 and 0 as its bounds, and whatever it
            // leaves is returned. The Regen path reaches this call with 0.
            VariableCommon.Clamp(ref accelerationRateMaximum, new decimal(3200), 0);

            return accelerationRateMaximum;
        }
    }
}
