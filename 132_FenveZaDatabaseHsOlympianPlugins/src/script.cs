/*
 * Works out the lowest and highest allowed value of each named device variable for one drive
 * family. Each extension class carries a metadata string and returns decimal bounds from the
 * device's mode, its model's voltage rating or frame size, and parameters read from numbered
 * menus. Several extensions build on others by creating them and calling their methods: Power uses
 * AcVoltage and DriveCurrent, Speed uses SpeedFrequencyReference, and the under-voltage limits use
 * DcVoltageSet. Changing one bound therefore moves the bounds that depend on it. Most parameter
 * reads are checked through StatusOk, and a failed read leaves a fixed fallback in place.
 * VariableCommon.Clamp keeps many results inside fixed ranges.
 */
#region Using directives


using FenveZa.Database;

using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

using Microsoft.Win32;
using NLog;

#endregion

namespace FenveZa.Database.HsOlympianPlugins
{
    /// <summary>
    /// Keeps a region and a scope in static properties, so every caller in the process shares one
    /// value and the last assignment wins. The accessors do no locking or validation, and both
    /// fields hold their type's default until set.
    /// </summary>
    public static class PendingRegion
    {
        private static IEnum regionField;

        private static DefaultScope scopeField;

        public static IEnum Region {
            get {
                return regionField;
            }
            set {
                regionField = value;
            }
        }
        
        public static DefaultScope Scope {
            get {
                return scopeField;
            }
            set {
                scopeField = value;
            }
        }
    }
    
    public static class HsOlympianMode {
        
        /// <summary>
        /// The open-loop branches below compare device.Mode.Value with this field. Because it is a
        /// plain static field rather than a const, assigning to it would change the branch that
        /// every one of those extensions takes.
        /// </summary>
        public static long OpenLoop = 1;
    }
    
    public static class HsOlympianControl {
        
        /// <summary>
        /// 1000: Smart action - store parameters in NV memory
        /// </summary>
        public static long NvSave = 1000;
        
        /// <summary>
        /// 1001: Force save - Store parameters in NV memory
        /// </summary>
        public static long NvSaveForce = 1001;
        
        /// <summary>
        /// 1070: System reset - reset all options
        /// </summary>
        public static long ResetAllOptions = 1070;
        
        /// <summary>
        /// 1233: 50Hz defaults - load standard values
        /// </summary>
        public static long LoadStandard = 1233;
        
        /// <summary>
        /// 1234: 50Hz defaults - load standard excluding options
        /// </summary>
        public static long LoadStandardExceptOptions = 1234;
        
        /// <summary>
        /// 1244: 60Hz defaults - load US
        /// </summary>
        public static long LoadUs = 1244;
        
        /// <summary>
        /// 1245: 60Hz defaults - load US exluding options
        /// </summary>
        public static long LoadUsExceptOptions = 1245;
        
        /// <summary>
        /// 1299: Trip control - reset trip
        /// </summary>
        public static long ResetTrip = 1299;
    }
    
    /// <summary>
    /// Option identifier bounds of 101 and 999. Nothing here decides whether they are inclusive or
    /// checks that the minimum stays below the maximum.
    /// </summary>
    public static class HsOlympianValues {
        
        public static int MinimumOptionIndentifier = 101;
        
        public static int MaximumOptionIndentifier = 999;
    }
    
    /// <summary>
    /// The unit codes are sparse: 3, 4, 6, 7, 10, 13 and 14 have no named field. A code read from a
    /// device may therefore match none of these fields.
    /// </summary>
    public static class HsOlympianUnits {
        
        public static long Blank = 0;
        
        public static long CustomUnit = 1;
        
        public static long Millimetres = 2;
        
        public static long Revolutions = 5;
        
        public static long GeneralPositionUnit = 8;
        
        public static long MillimetresPerSecond = 9;
        
        public static long RevolutionsPerMinute = 11;
        
        public static long Hertz = 12;
        
        public static long GeneralSpeedUnit = 15;
        
        public static long ClosedLoopSpeedUnit = 16;
        
        public static long SecondsPer1000MillimetresPerSecond = 17;
        
        public static long UserUnitsPerMillisecondSquared = 18;
        
        public static long SecondsPer1000Rpm = 19;
        
        public static long SecondsPer100Hertz = 20;
        
        public static long GeneralAccelerationUnit = 21;
        
        public static long ClosedLoopAccelerationUnit = 22;
        
        public static long SecondsSquaredPer1000MillimetresPerSecond = 23;
        
        public static long SecondsSquaredPerUserUnitsPerMillisecond = 24;
        
        public static long SecondsSquaredPer1000Rpm = 25;
        
        public static long SecondsSquaredPer100Hertz = 26;
        
        public static long GeneralJerkUnit = 27;
        
        public static long ClosedLoopJerkUnit = 28;
    }
}
namespace FenveZa.Database.HsOlympianPlugins.Variable
{
    /// <summary>
    /// Keeps the acceleration rate between zero and a ceiling that can be nonzero only in open-loop
    /// mode.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_ACCEL_RATE")]
    public class AccelerationRate : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        /// <summary>
        /// In any mode other than open loop the result starts at 0, and the final clamp leaves it
        /// at 0. In open loop it starts at 3200. When RampRateUnits is set, it scales 3200 by the
        /// selected motor's maximum reference clamp, read as a percentage. Example: a clamp of 50
        /// gives 3200 × 50 / 100 = 1600. A clamp of 150 gives 4800, which is cut back to 3200.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            decimal max = 0;
            if ((device.Mode.Value == HsOlympianMode.OpenLoop))
            {
                max = new decimal(3200);
                IMenu speedRampMenu = device.Menu(2);
                IMenu advancedMenu = device.Menu(11);
                PValue weight = speedRampMenu.Parameter("RampRateUnits").Value;
                PValue selectParameters = advancedMenu.Parameter("SelectMotor2Parameters").Value;
                // Both flags must read OK before either is trusted. If either fails, or the
                // ramp-units flag is clear, the unscaled 3200 stands.
                if (((weight.StatusOk && selectParameters.StatusOk) && weight.AsBool))
                {
                    // Motor 1 takes its clamp from menu 1 and motor 2 from menu 21. An unreadable
                    // clamp leaves 3200 in place.
                    if (!selectParameters.AsBool)
                    {
                        PValue maxClampValue = device.Menu(1).Parameter("MaxReferenceClamp").Value;
                        if (maxClampValue.StatusOk)
                        {
                            max = ((new decimal(3200) * maxClampValue.Value) 
                                        / new decimal(100));
                        }
                    }
                    else
                    {
                        PValue maxClampValue = device.Menu(21).Parameter("M2MaxReferenceClamp").Value;
                        if (maxClampValue.StatusOk)
                        {
                            max = ((new decimal(3200) * maxClampValue.Value) 
                                        / new decimal(100));
                        }
                    }
                }
            }
            // Clamp takes the maximum before the minimum, so this bounds the result to 0..3200. A
            // negative reference clamp would otherwise produce a negative rate.
            VariableCommon.Clamp(ref max, new decimal(3200), 0);

            return max ;
        }
    }
    
    /// <summary>
    /// The ceiling depends only on the model's voltage rating. Ratings of 110 and 200 share 325,
    /// and any rating not listed in the switch falls back to 650, the same as 400.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_AC_VOLTAGE")]
    public class AcVoltage : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal max = new decimal(650);
            switch (device.Model.Voltage)
            {
                case 110:
                    max = new decimal(325);
                    break;
                case 200:
                    max = new decimal(325);
                    break;
                case 400:
                    max = new decimal(650);
                    break;
                case 575:
                    max = new decimal(780);
                    break;
                case 690:
                    max = new decimal(930);
                    break;
            }
            return max;
        }
    }
    
    [DeviceVariableMetadataAttributes("VM_AC_VOLTAGE_SET")]
    public class AcVoltageSet : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        /// <summary>
        /// Uses the same rating switch as AcVoltage, but splits by frame size for the 110, 200 and
        /// 400 ratings: large models get 265 instead of 240, or 530 instead of 480. The 575 and 690
        /// ratings ignore frame size, and any other rating keeps 480.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            decimal max = new decimal(480);
            IModel model = device.Model;
            // Only frame sizes above 4 count as large, so frame 4 takes the smaller value.
            bool isLargeModel = ((model != null) && (model.FrameSize > 4));

            switch (device.Model.Voltage)
            {
                case 110:
                    max = isLargeModel ? new decimal(265)
                                   : new decimal(240);
                    break;
                case 200:
                    max = isLargeModel ? new decimal(265)
                                   : new decimal(240);
                    break;
                case 400:
                    max = isLargeModel ? new decimal(530)
                                   : new decimal(480);
                    break;
                case 575:
                    max = new decimal(635);
                    break;
                case 690:
                    max = new decimal(765);
                    break;
            }
            return max;
        }
    }
    
    /// <summary>
    /// DC ceiling per rating, with 830 as the fallback. AcVoltage, DcVoltage and DcVoltageSet list
    /// the same five ratings, so a new rating needs a case in each of them to avoid the default.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_DC_VOLTAGE")]
    public class DcVoltage : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal max = new decimal(830);
            switch (device.Model.Voltage)
            {
                case 110:
                    max = new decimal(415);
                    break;
                case 200:
                    max = new decimal(415);
                    break;
                case 400:
                    max = new decimal(830);
                    break;
                case 575:
                    max = new decimal(990);
                    break;
                case 690:
                    max = new decimal(1190);
                    break;
            }
            return max;
        }
    }
    
    /// <summary>
    /// This Maximum feeds StandardUnderVoltage.Maximum and SupplyLossLevel.Maximum, so changing a
    /// value here also moves both of those bounds.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_DC_VOLTAGE_SET")]
    public class DcVoltageSet : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal max = new decimal(800);
            switch (device.Model.Voltage)
            {
                case 110:
                    max = new decimal(410);
                    break;
                case 200:
                    max = new decimal(410);
                    break;
                case 400:
                    max = new decimal(800);
                    break;
                case 575:
                    max = new decimal(955);
                    break;
                case 690:
                    max = new decimal(1150);
                    break;
            }
            return max;
        }
    }
    
    /// <summary>
    /// The range is symmetric: Minimum negates Maximum, which reads FullScaleCurrentKc from menu
    /// 11.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_DRIVE_CURRENT")]
    public class DriveCurrent : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return -(this.Maximum(device));
        }

        public decimal Maximum(IDevice device)
        {
            // 99999.999 (99999999 with scale 3) is the fallback when the parameter cannot be read
            // and also the ceiling when it can. A negative reading is raised to 0, which makes
            // both bounds 0.
            decimal max = new decimal(99999999, 0, 0, false, 3);
            PValue fullScaleCurrent = device.Menu(11).Parameter("FullScaleCurrentKc").Value;
            if (fullScaleCurrent.StatusOk)
            {
                max = fullScaleCurrent.Value;
                VariableCommon.Clamp(ref max, new decimal(99999999, 0, 0, false, 3), 0);
            }
            return max;
        }
    }
    
    /// <summary>
    /// The bounds are the full int range converted to decimal, so no device state narrows this
    /// variable.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_FREQ")]
    public class Frequency : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return int.MinValue;
        }

        public decimal Maximum(IDevice device)
        {
            return int.MaxValue;
        }
    }
    
    /// <summary>
    /// Fixed bounds of 0..1500 that read nothing from the device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_HIGH_DC_VOLTAGE")]
    public class HighDcVoltage : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            return 1500;
        }
    }
    
    /// <summary>
    /// The floor is a fixed 24. The ceiling is StandardUnderVoltage's lowest value, so this setting
    /// cannot go above that.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_LOW_UNDER_VOLTS")]
    public class LowUnderVoltage : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return 24;
        }

        public decimal Maximum(IDevice device)
        {
            decimal max;
            StandardUnderVoltage standardUnderVoltage =
                                    new StandardUnderVoltage();
            max = standardUnderVoltage.Minimum(device);
            // Example: a 400-rated model gives 330, which already lies inside 24..1150 and is
            // returned unchanged.
            VariableCommon.Clamp(ref max, new decimal(1150), 24);
            return max;
        }
    }
    
    /// <summary>
    /// Fixed bounds of 0..1000 that read nothing from the device. TorqueCurrent takes its ceiling
    /// from here or from Motor2CurrentLimit, which also returns 1000.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_MOTOR1_CURRENT_LIMIT")]
    public class Motor1CurrentLimit : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            return 1000;
        }
    }
    
    [DeviceVariableMetadataAttributes("VM_MOTOR2_CURRENT_LIMIT")]
    public class Motor2CurrentLimit : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            return 1000;
        }
    }
    
    /// <summary>
    /// Both methods start from a mode default: ±3000 in open loop, 0 otherwise. They keep that
    /// default whenever a flag they need from menu 1 cannot be read.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_NEGATIVE_REF_CLAMP1")]
    public class NegativeReferenceClamp1 : IDeviceVariableExtension
    {
        
        /// <summary>
        /// If NegReferenceClampEnable reads OK and is set, the floor mirrors
        /// PositiveReferenceClamp.Maximum: -3000 in open loop and 0 in other modes. If it reads OK
        /// and is clear, the floor is 0.
        /// </summary>
        public decimal Minimum(IDevice device)
        {
            decimal min = 0;
            long mode = device.Mode.Value;
            if (mode == HsOlympianMode.OpenLoop)
            {
                min = new decimal(-3000);
            }
            PValue enableNegativeClamp = device.Menu(1).Parameter("NegReferenceClampEnable").Value;
            if (enableNegativeClamp.StatusOk)
            {
                if (enableNegativeClamp.AsBool)
                {
                    PositiveReferenceClamp positiveReferenceClamp 
                                             = new PositiveReferenceClamp();
                    min = -(positiveReferenceClamp.Maximum(device));
                    if (mode == HsOlympianMode.OpenLoop)
                    {
                        // Clamp(ref min, 0, -3000) keeps the floor within -3000..0. The upper
                        // argument is 0 because this bound is negative.
                        VariableCommon.Clamp(ref min, 0, new decimal(-3000));
                    }
                }
                else
                {
                    min = 0;
                }
            }
            return min;
        }

        /// <summary>
        /// A real ceiling is used only when NegReferenceClampEnable and BipolarReferenceEnable both
        /// read clear. It is then MaxReferenceClamp, capped to 0..3000 in open loop and left
        /// unclamped in other modes. If either flag is set the ceiling is 0, and if either cannot
        /// be read the mode default stays. Example: open loop with MaxReferenceClamp 3500 gives
        /// 3000.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            decimal max = 0;
            long mode = device.Mode.Value;
            if (mode == HsOlympianMode.OpenLoop)
            {
                max = new decimal(3000);
            }
            IMenu menu = device.Menu(1);
            PValue enableNegativeClamp = menu.Parameter("NegReferenceClampEnable").Value;
            PValue enableBipolarMotor = menu.Parameter("BipolarReferenceEnable").Value;
            if (enableNegativeClamp.StatusOk && enableBipolarMotor.StatusOk)
            {
                if (!enableNegativeClamp.AsBool && !enableBipolarMotor.AsBool)
                {
                    PValue maxClamp = menu.Parameter("MaxReferenceClamp").Value;
                    if (maxClamp.StatusOk)
                    {
                        max = maxClamp.Value;
                        if (mode == HsOlympianMode.OpenLoop)
                        {
                            VariableCommon.Clamp(ref max, new decimal(3000), 0);
                        }
                    }
                }
                else
                {
                    max = 0;
                }
            }
            return max;
        }
    }
    
    /// <summary>
    /// Follows the same rules as NegativeReferenceClamp1, and Minimum is identical. Maximum differs
    /// only in reading the clamp from M2MaxReferenceClamp in menu 21; both flags still come from
    /// menu 1.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_NEGATIVE_REF_CLAMP2")]
    public class NegativeReferenceClamp2 : IDeviceVariableExtension
    {

        public decimal Minimum(IDevice device)
        {
            decimal min = 0;
            long mode = device.Mode.Value;
            if (mode == HsOlympianMode.OpenLoop)
            {
                min = new decimal(-3000);
            }
            PValue enableNegativeClamp = device.Menu(1).Parameter("NegReferenceClampEnable").Value;
            if (enableNegativeClamp.StatusOk)
            {
                if (enableNegativeClamp.AsBool)
                {
                    PositiveReferenceClamp positiveReferenceClamp 
                                             = new PositiveReferenceClamp();
                    min = -(positiveReferenceClamp.Maximum(device));
                    if (mode == HsOlympianMode.OpenLoop)
                    {
                        VariableCommon.Clamp(ref min, 0, new decimal(-3000));
                    }
                }
                else
                {
                    min = 0;
                }
            }
            return min;
        }

        public decimal Maximum(IDevice device)
        {
            decimal max = 0;
            long mode = device.Mode.Value;
            if (mode == HsOlympianMode.OpenLoop)
            {
                max = new decimal(3000);
            }
            IMenu menu = device.Menu(1);
            PValue enableNegativeClamp = menu.Parameter("NegReferenceClampEnable").Value;
            PValue enableBipolarMotor = menu.Parameter("BipolarReferenceEnable").Value;
            if (enableNegativeClamp.StatusOk && enableBipolarMotor.StatusOk)
            {
                if (!enableNegativeClamp.AsBool && !enableBipolarMotor.AsBool)
                {
                    PValue maxClamp = device.Menu(21).Parameter("M2MaxReferenceClamp").Value;
                    if (maxClamp.StatusOk)
                    {
                        max = maxClamp.Value;
                        if (mode == HsOlympianMode.OpenLoop)
                        {
                            VariableCommon.Clamp(ref max, new decimal(3000), 0);
                        }
                    }
                }
                else
                {
                    max = 0;
                }
            }
            return max;
        }
    }
    
    /// <summary>
    /// Returns 3000 in open loop and 0 in any other mode, with no parameter reads. Both
    /// negative-clamp extensions negate this value for their floor.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_POSITIVE_REF_CLAMP")]
    public class PositiveReferenceClamp : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal max = 0;
            if ((device.Mode.Value == HsOlympianMode.OpenLoop))
            {
                max = new decimal(3000);
            }
            return max;
        }
    }
    
    /// <summary>
    /// Minimum negates Maximum, so the power range is symmetric about zero.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_POWER")]
    public class Power : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return -(this.Maximum(device));
        }

        /// <summary>
        /// The ceiling is 1.73205 (173205 with scale 5) × the AC voltage ceiling × the drive
        /// current ceiling ÷ 1000, held to 0..99999.999. Example: a 400-rated model (650) with
        /// full-scale current 10 gives 1.73205 × 6500 / 1000 = 11.258325. If the current cannot be
        /// read, the 99999.999 fallback produces about 112583, and the clamp returns 99999.999.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            decimal max = 0;
            AcVoltage acVoltage = new AcVoltage();
            DriveCurrent driveCurrent = new DriveCurrent();
            max = ((new decimal(173205, 0, 0, false, 5) * (acVoltage.Maximum(device) 
                        * driveCurrent.Maximum(device))) 
                        / new decimal(1000));
            VariableCommon.Clamp(ref max, new decimal(99999999, 0, 0, false, 3), 0);
            return max;
        }
    }
    
    /// <summary>
    /// Follows the same pattern as DriveCurrent but reads MaxRatedCurrent from menu 11. Its floor
    /// is 0, not the negated ceiling.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_RATED_CURRENT")]
    public class RatedCurrent : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal max = new decimal(99999999, 0, 0, false, 3);
            PValue maxRatedCurrent = device.Menu(11).Parameter("MaxRatedCurrent").Value;
            if (maxRatedCurrent.StatusOk)
            {
                max = maxRatedCurrent.Value;
                VariableCommon.Clamp(ref max, new decimal(99999999, 0, 0, false, 3), 0);
            }
            return max;
        }
    }
    
    /// <summary>
    /// Doubles both SpeedFrequencyReference bounds and limits them to ±50000. Example: open loop
    /// with a reference ceiling of 3000 gives 6000 and -6000. Outside open loop a reference ceiling
    /// of 30000 would give 60000, which is cut to 50000.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SPEED")]
    public class Speed : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            decimal min = 0;
            SpeedFrequencyReference speedFreqRef= new SpeedFrequencyReference();
            min = (speedFreqRef.Minimum(device) * 2);
            VariableCommon.Clamp(ref min, 0, new decimal(-50000));
            return min;
        }

        public decimal Maximum(IDevice device)
        {
            decimal max = 0;
            SpeedFrequencyReference speedFreqRef = new SpeedFrequencyReference();
            max = (speedFreqRef.Maximum(device) * 2);
            VariableCommon.Clamp(ref max, new decimal(50000), 0);
            return max;
        }
    }
    
    /// <summary>
    /// Minimum negates Maximum, so this reference range is always symmetric.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_REF")]
    public class SpeedFrequencyReference : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return -(this.Maximum(device));
        }

        /// <summary>
        /// The ceiling depends on two flags: NegReferenceClampEnable from menu 1 and
        /// SelectMotor2Parameters from menu 11, the latter held in the local enablebipolarMotor. If
        /// either cannot be read, the mode default stays: 3000 in open loop, 0 otherwise. Each
        /// branch also keeps the default when the clamp parameters it reads are unreadable.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            decimal max = 0;
            long mode = device.Mode.Value;
            if (mode == HsOlympianMode.OpenLoop)
            {
                max = new decimal(3000);
            }
            IMenu menu = device.Menu(1);
            IMenu advancedMenu = device.Menu(11);
            PValue enableNegativeClamp = menu.Parameter("NegReferenceClampEnable").Value;
            PValue enablebipolarMotor = advancedMenu.Parameter("SelectMotor2Parameters").Value;
            if (enableNegativeClamp.StatusOk && enablebipolarMotor.StatusOk)
            {
                // With neither flag set the ceiling is motor 1's maximum clamp. With only the
                // motor 2 flag set it is motor 2's maximum clamp from menu 21.
                if (!enableNegativeClamp.AsBool && !enablebipolarMotor.AsBool)
                {
                    PValue maxRefClamp = menu.Parameter("MaxReferenceClamp").Value;
                    if (maxRefClamp.StatusOk)
                    {
                        max = maxRefClamp.Value;
                    }
                }
                else if (!enableNegativeClamp.AsBool && enablebipolarMotor.AsBool)
                {
                    PValue maxRefClamp = device.Menu(21).Parameter("M2MaxReferenceClamp").Value;
                    if (maxRefClamp.StatusOk)
                    {
                        max = maxRefClamp.Value;
                    }
                }
                else if (enableNegativeClamp.AsBool && !enablebipolarMotor.AsBool)
                {
                    // With the negative clamp enabled, the greater of the maximum and minimum
                    // clamps is used. The comparison is by value, not size: a maximum of 1200 with
                    // a minimum of 1500 gives 1500, while a minimum of -1500 gives 1200.
                    PValue maxRefClamp = menu.Parameter("MaxReferenceClamp").Value;
                    PValue minRefClamp = menu.Parameter("MinReferenceClamp").Value;
                    if (maxRefClamp.StatusOk && minRefClamp.StatusOk)
                    {
                        if ((maxRefClamp.Value >= minRefClamp.Value))
                        {
                            max = maxRefClamp.Value;
                        }
                        else
                        {
                            max = minRefClamp.Value;
                        }
                    }
                }
                else if (enableNegativeClamp.AsBool && enablebipolarMotor.AsBool)
                {
                    // Makes the same comparison with motor 2's pair of clamps from menu 21.
                    IMenu m2Menu = device.Menu(21);
                    PValue maxRefClamp = m2Menu.Parameter("M2MaxReferenceClamp").Value;
                    PValue minRefClamp = m2Menu.Parameter("M2MinReferenceClamp").Value;
                    if (maxRefClamp.StatusOk && minRefClamp.StatusOk)
                    {
                        if ((maxRefClamp.Value >= minRefClamp.Value))
                        {
                            max = maxRefClamp.Value;
                        }
                        else
                        {
                            max = minRefClamp.Value;
                        }
                    }
                }
            }
            // Only open loop is capped, to 0..3000. Other modes return the parameter as read, so a
            // negative value there turns Minimum positive.
            if (mode == HsOlympianMode.OpenLoop)
            {
                VariableCommon.Clamp(ref max, new decimal(3000), 0);
            }
            return max;
        }
    }
    
    /// <summary>
    /// Uses the same reference ceiling but fixes the floor at 0.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_REF_UNIPOLAR")]
    public class SpeedFrequencyReferenceUnipolar : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            SpeedFrequencyReference speedFreqRef = new SpeedFrequencyReference();
            return speedFreqRef.Maximum(device);
        }
    }
    
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_USER_REFS")]
    public class SpeedFrequencyUserReference : IDeviceVariableExtension
    {
        
        /// <summary>
        /// Starts at -3000 in open loop or 0 otherwise, and changes only when
        /// NegReferenceClampEnable and BipolarReferenceEnable both read OK. Bipolar takes priority
        /// and mirrors the reference ceiling. Otherwise an enabled negative clamp gives 0. Failing
        /// both, the floor is the selected motor's minimum clamp, and that only when
        /// SelectMotor2Parameters also reads OK.
        /// </summary>
        public decimal Minimum(IDevice device)
        {
            decimal min = 0;
            long mode = device.Mode.Value;
            if (mode == HsOlympianMode.OpenLoop)
            {
                min = new decimal(-3000);
            }
            IMenu menu = device.Menu(1);
            PValue enableNegativeClamp = 
                    menu.Parameter("NegReferenceClampEnable").Value;
            PValue enableBipolarMotor = menu.Parameter("BipolarReferenceEnable").Value;
            if (enableNegativeClamp.StatusOk && enableBipolarMotor.StatusOk)
            {
                if (enableBipolarMotor.AsBool)
                {
                    SpeedFrequencyReference speedFreqRef =
                                       new SpeedFrequencyReference();
                    min = -(speedFreqRef.Maximum(device));
                }
                else if (enableNegativeClamp.AsBool)
                {
                    min = 0;
                }
                else
                {
                    PValue selectMotorParameters =
                           device.Menu(11).Parameter("SelectMotor2Parameters").Value;
                    if (selectMotorParameters.StatusOk)
                    {
                        if (selectMotorParameters.AsBool)
                        {
                            // The motor 2 minimum clamp is used only when it can be read.
                            PValue m2MinClamp = device.Menu(21).Parameter("M2MinReferenceClamp").Value;
                            if (m2MinClamp.StatusOk)
                            {
                                min = m2MinClamp.Value;
                            }
                        }
                        else
                        {
                            min = menu.Parameter("MinReferenceClamp").Value.Value;
                        }
                    }
                }
            }
            // In open loop the floor is held to -3000..0, so a minimum clamp of 200 comes back as
            // 0 and one of -3500 comes back as -3000. Other modes return the value unchanged.
            if (mode == HsOlympianMode.OpenLoop)
            {
                VariableCommon.Clamp(ref min, 0, new decimal(-3000));
            }
            return min;
        }

        public decimal Maximum(IDevice device)
        {
            SpeedFrequencyReference speedFreqRef = new SpeedFrequencyReference();
            return speedFreqRef.Maximum(device);
        }
    }
    
    /// <summary>
    /// Minimum by rating: 175 for 110 and 200, 330 for 400 and any unlisted rating, and 435 for 575
    /// and 690. LowUnderVoltage takes its own ceiling from this value.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_STD_UNDER_VOLTS")]
    public class StandardUnderVoltage : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            decimal min = new decimal(330);
            switch (device.Model.Voltage)
            {
                case 110:
                    min = new decimal(175);
                    break;
                case 200:
                    min = new decimal(175);
                    break;
                case 400:
                    min = new decimal(330);
                    break;
                case 575:
                    min = new decimal(435);
                    break;
                case 690:
                    min = new decimal(435);
                    break;
            }
            return min;
        }

        /// <summary>
        /// The ceiling is DcVoltageSet's ceiling divided by 1.1 (11 with scale 1), held to 0..1150.
        /// Example: a 400 rating gives 800 / 1.1 ≈ 727.27, and a 690 rating gives 1150 / 1.1 ≈
        /// 1045.45.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            decimal max = 0;
            DcVoltageSet dcVoltageSet = new DcVoltageSet();
            max = (dcVoltageSet.Maximum(device) / new decimal(11, 0, 0, false, 1));
            VariableCommon.Clamp(ref max, new decimal(1150), 0);
            return max;
        }
    }
    
    /// <summary>
    /// The floor varies by rating, with 410 as the fallback. The ceiling is DcVoltageSet's, capped
    /// at 1150, so the 690 rating's 1150 passes through unchanged.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SUPPLY_LOSS_LEVEL")]
    public class SupplyLossLevel : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            decimal min = new decimal(410);
            switch (device.Model.Voltage)
            {
                case 110:
                    min = new decimal(205);
                    break;
                case 200:
                    min = new decimal(205);
                    break;
                case 400:
                    min = new decimal(410);
                    break;
                case 575:
                    min = new decimal(540);
                    break;
                case 690:
                    min = new decimal(540);
                    break;
            }
            return min;
        }

        public decimal Maximum(IDevice device)
        {
            decimal max = 0;
            DcVoltageSet dcVoltageSet = new DcVoltageSet();
            max = dcVoltageSet.Maximum(device);
            VariableCommon.Clamp(ref max, new decimal(1150), 0);
            return max;
        }
    }
    
    [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT")]
    public class TorqueCurrent : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return -(this.Maximum(device));
        }

        /// <summary>
        /// If SelectMotor2Parameters in menu 11 reads OK, the ceiling comes from Motor2CurrentLimit
        /// or Motor1CurrentLimit and is held to 0..1000. If it cannot be read, the ceiling stays at
        /// 1000 without clamping. Both limit classes return 1000, so every path gives 1000, and
        /// Minimum is -1000.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            decimal max = new decimal(1000);
            PValue useMotor2 = device.Menu(11).Parameter("SelectMotor2Parameters").Value;
            if (useMotor2.StatusOk)
            {
                if (useMotor2.AsBool)
                {
                    Motor2CurrentLimit motor2CurrentLimit = new Motor2CurrentLimit();
                    max = motor2CurrentLimit.Maximum(device);
                }
                else
                {
                    Motor1CurrentLimit motor1CurrentLimit = new Motor1CurrentLimit();
                    max = motor1CurrentLimit.Maximum(device);
                }
                VariableCommon.Clamp(ref max, new decimal(1000), 0);
            }
            return max;
        }
    }
    
    /// <summary>
    /// Uses TorqueCurrent's ceiling with a floor of 0 instead of its negation.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT_UNIPOLAR")]
    public class TorqueCurrentUnipolar : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            TorqueCurrent torqueCurrent = new TorqueCurrent();
            return torqueCurrent.Maximum(device);
        }
    }
    
    /// <summary>
    /// The range is symmetric about zero and based on UserCurrentMaxScale from menu 4. The ceiling
    /// is 1000 when that parameter cannot be read; otherwise the reading is held to 0..1000. A
    /// negative scale makes both bounds 0.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_USER_CURRENT")]
    public class UserCurrent : IDeviceVariableExtension
    {
        
        public decimal Minimum(IDevice device)
        {
            return -(this.Maximum(device));
        }

        public decimal Maximum(IDevice device)
        {
            decimal max = new decimal(1000);
            PValue userCurrenMax = device.Menu(4).Parameter("UserCurrentMaxScale").Value;
            if (userCurrenMax.StatusOk)
            {
                max = userCurrenMax.Value;
                VariableCommon.Clamp(ref max, new decimal(1000), 0);
            }
            return max;
        }
    }
    
    public static class VariableCommon
    {
        
        /// <summary>
        /// The arguments run value, max, min, the reverse of the usual order, so callers bounding a
        /// negative floor pass 0 as max. The max test runs first: Clamp(ref v, 3200, 0) turns 5000
        /// into 3200 and -5 into 0. If max were below min, a value above max would end at max even
        /// though that is below min.
        /// </summary>
        public static void Clamp(ref decimal value, decimal max, decimal min)
        {
            if ((value > max))
            {
                value = max;
            }
            else if ((value < min))
            {
                value = min;
            }
        }
    }
}
