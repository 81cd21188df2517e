/*
 * Exposes calculated unit values and the settings and parameters behind unit configuration, and
 * notifies when they change. The values cover feedback and output ratios with their numerators,
 * denominators and margins of error, distance per revolution, actual CPOR and axis speed limits.
 * Parameter content view models cover unit configuration, its limits and position feedback
 * resolution. Only RotaryRolloverRequired can be set; everything else is read-only.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Parameters;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.Settings;
using Constants = RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Models;

namespace RENLEZA.Aoi.Services
{
    public interface IUnitsService : INotifyPropertyChanged
    {
        /// <summary>
        /// These feedback values are doubles, while distance per revolution and actual CPOR below
        /// are decimals.
        /// </summary>
        double ValueCalculatedNumerator { get; }
        double ValueCalculatedDenominator { get; }
        double ValueDecimalFeedbackRatio { get; }
        double ValueMarginOfError { get; }
        /// <summary>
        /// These two are decimal rather than double, unlike every other calculated value here.
        /// </summary>
        decimal ValueDistancePerRevolution { get; }
        decimal ValueActualCpor { get; }
        /// <summary>
        /// These mirror the feedback ratio set above, but for the output ratio.
        /// </summary>
        double ValueOutputNumerator { get; }
        double ValueOutputDenominator { get; }
        double ValueDecimalOutputRatio { get; }
        double ValueOutputRatioMarginOfError { get; }
        double ValueMaximumAxisSpeed { get; }
        double ValueMaxOperateAxisSpeed { get; }
        ISystemUnitSetting SystemUnitSetting { get; }
        IMachineTypeUnitSetting MachineTypeUnitSetting { get; }
        IParameter SpeedFeedbackNormalizationTurnsParameter { get; }
        IEnumerable<NullableKeyValuePair<long, string>> SpeedFeedbackNormalizationTurns { get; }
        IParameterContentViewModel ParametersUnitConfig { get; }
        IParameterContentViewModel ParametersUnitConfigLimits { get; }
        IParameterModel RotaryRolloverParameter { get; }
        /// <summary>
        /// This is the only settable member, and it sits next to the rotary rollover parameter.
        /// </summary>
        bool RotaryRolloverRequired { get; set; }
        /// <summary>
        /// These are integer axis bounds used for unit configuration.
        /// </summary>
        int UnitsConfigAxisMinimum { get; }
        int UnitsConfigAxisMaximum { get; }
        IParameterContentViewModel PositionFeedbackResolutionParameters { get; }
        IParameterContentViewModel PositionFeedbackResolutionInformationParameters { get; }
    }
}
