/*
 * Maps a drive mode to the extra parameter names it adds to three lists, using three static tables
 * keyed by DriveModes. Each getter looks up the instance's Mode in its table and returns a fresh
 * copy, or an empty list when the mode has no entry. The getters and Modes are virtual, so derived
 * aliases can add to or replace these names.
 */
using System.Collections.Generic;
using FenveZa.Common.Devices;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    /// <summary>
    /// Supplies the parameter names one drive mode adds to the motor summary, autotune and advanced lists
    /// (the motor aliases add their motor type's names). The per-mode lists are given nowhere else: chosen.
    /// </summary>
    public class DriveModeAlias
    {
        /// <summary>
        /// Only OpenLoop has summary names, so every other mode gets an empty summary list.
        /// </summary>
        private static readonly Dictionary<DriveModes, string[]> SummaryNames = new Dictionary<DriveModes, string[]>
        {
            { DriveModes.OpenLoop, new[] { ParameterNames.LowFreqVoltageBoost } },
        };

        /// <summary>
        /// Only OpenLoop, RfcA and RfcS have entries. Any other mode gets an empty autotune list.
        /// </summary>
        private static readonly Dictionary<DriveModes, string[]> AutotuneNames = new Dictionary<DriveModes, string[]>
        {
            { DriveModes.OpenLoop, new[] { ParameterNames.StatorResistance, ParameterNames.MaximumDeadtimeCompensation, ParameterNames.CurrentAtMaxDeadtimeCompensation } },
            { DriveModes.RfcA, new[] { ParameterNames.MotorAndLoadInertia, ParameterNames.CurrentControllerKp, ParameterNames.CurrentControllerKi, ParameterNames.StatorResistance, ParameterNames.TransientInductance, ParameterNames.StatorInductance } },
            { DriveModes.RfcS, new[] { ParameterNames.MotorAndLoadInertia, ParameterNames.CurrentControllerKp, ParameterNames.CurrentControllerKi, ParameterNames.StatorResistance, ParameterNames.Ld, ParameterNames.NoLoadLq } },
        };

        /// <summary>
        /// Only RfcS adds advanced names.
        /// </summary>
        private static readonly Dictionary<DriveModes, string[]> AdvancedNames = new Dictionary<DriveModes, string[]>
        {
            { DriveModes.RfcS, new[] { ParameterNames.SensorlessModeFilter, ParameterNames.LowSpeedSensorlessModeCurrent } },
        };

        public DriveModeAlias(DriveModes mode)
        {
            // Fixed for the instance's lifetime, since Mode has no setter.
            Mode = mode;
        }

        public DriveModes Mode { get; }

        /// <summary>The modes whose names this alias gives.</summary>
        public virtual IEnumerable<DriveModes> Modes => new[] { Mode };

        public virtual List<string> GetSummaryParameters() => Names(SummaryNames);

        public virtual List<string> GetAutotuneParameters() => Names(AutotuneNames);

        public virtual List<string> GetAdvancedParameters() => Names(AdvancedNames);

        private List<string> Names(Dictionary<DriveModes, string[]> namesByMode)
        {
            // Copies the array into a new list, so callers can add to or change the result without
            // touching the shared static table. For example, RfcS looked up in AdvancedNames gives
            // a new two-item list.
            return namesByMode.TryGetValue(Mode, out var names) ? new List<string>(names) : new List<string>();
        }
    }
}
