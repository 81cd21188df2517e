/*
 * Settable rows of the control type parameter maps, one row per parameter and control type. The
 * initializers keep only the rows whose ControlType equals the current control type before they
 * write any values.
 */
#pragma warning disable SA1402 // file may only contain a single type
namespace FenveZa.GuidedSetup.PlcControlledMotion.DataModel.ParameterSetting
{
    using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
    using FenveZa.GuidedSetup.Shared.Constants;

    /// <summary>
    /// A row of a control type parameter map, as read from the map tables.
    /// </summary>
    public class ParameterSettingControlTypeFixedSourceMap : IParameterSettingControlTypeFixedSourceMap
    {
        public ControlType ControlType { get; set; }

        public bool IsPointedAtDriveParameter { get; set; }

        public ParameterRelation Relation { get; set; }

        public string ParameterName { get; set; }

        public string PointedAtParameterName { get; set; }

        public decimal Value { get; set; }
    }

    /// <summary>
    /// Adds IsDriveParameter to the fixed-source row; the PLC communication device initializer
    /// applies this map to both the drive and the communication module.
    /// </summary>
    public sealed class ParameterSettingControlTypeFullMap : ParameterSettingControlTypeFixedSourceMap, IParameterSettingControlTypeFullMap
    {
        public bool IsDriveParameter { get; set; }
    }

    /// <summary>
    /// Holds only a control type, a parameter name and a value, with no relation and no pointed-at
    /// parameter.
    /// </summary>
    public sealed class ParameterSettingControlTypeValueMap : IParameterSettingControlTypeValueMap
    {
        public ControlType ControlType { get; set; }

        public string ParameterName { get; set; }

        public decimal Value { get; set; }
    }
}
