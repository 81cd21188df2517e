/*
 * Holds constants that the plugins use as lookup keys, grouped by kind: a method name, a property
 * name, database variable names, and parameter names given as enum members.
 */
namespace FenveZa.DeviceSupport.Olympian.Plugins
{
    /// <summary>
    /// Names the plugins register under and the database names of the parameters they read
    /// (taken with nameof).
    /// </summary>
    public static class LabelId
    {
        public static class Method
        {
            public const string PropertyChanged = "PropertyChanged";
        }

        public static class Property
        {
            public const string Mode = "Mode";
        }

        /// <summary>
        /// The values are written in upper case with underscores and differ from the C# names, so
        /// renaming a constant does not change the name it looks up.
        /// </summary>
        public static class Variable
        {
            public const string VmAcVoltage = "VM_AC_VOLTAGE";
            public const string VmAcVoltageSet = "VM_AC_VOLTAGE_SET";
            public const string VmDcVoltage = "VM_DC_VOLTAGE";
            public const string VmDcVoltageSet = "VM_DC_VOLTAGE_SET";
            public const string VmFreq = "VM_FREQ";
            public const string VmMaxSwitchingFrequency = "VM_MAX_SWITCHING_FREQUENCY";
            public const string VmNegativeRefClamp1 = "VM_NEGATIVE_REF_CLAMP1";
            public const string VmNegativeRefClamp2 = "VM_NEGATIVE_REF_CLAMP2";
            public const string VmPositiveRefClamp = "VM_POSITIVE_REF_CLAMP";
            public const string VmSpeedFreqRef = "VM_SPEED_FREQ_REF";
            public const string VmSpeedFreqRefUnipolar = "VM_SPEED_FREQ_REF_UNIPOLAR";
            public const string VmSpeedFreqUserRefs = "VM_SPEED_FREQ_USER_REFS";
        }

        public static class Parameter
        {
            /// <summary>
            /// Member names are the parameter names themselves, taken with nameof, so renaming a
            /// member changes the name that is looked up.
            /// </summary>
            public enum Name
            {
                BipolarReferenceEnable,
                Dio01Mode,
                Dio02Mode,
                FullScaleCurrentKc,
                M2MaxReferenceClamp,
                M2MinReferenceClamp,
                MaxRatedCurrent,
                MaxReferenceClamp,
                MinReferenceClamp,
                NegReferenceClampEnable,
                RampRateUnits,
                SelectMotor2Parameters,
                UserCurrentMaxScale,
                UserDriveMode,
            }
        }
    }
}
