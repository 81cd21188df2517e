/*
 * Parameter-setting row for a control type that also flags whether the set parameter itself is a
 * drive parameter, besides value, relation and optional pointed-at target with its drive flag.
 */
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Enums.PlcCm;

namespace RENLEZA.Aoi.DataModel.ParameterSetting
{
    internal sealed class ParameterSettingControlTypeFullMap : IParameterSettingControlTypeFullMap
    {
        public bool IsDriveParameter { get; set; }
        public string ParameterName { get; set; } = null!;
        public string? PointedAtParameterName { get; set; }
        public decimal Value { get; set; }
        public ParameterRelation Relation { get; set; }
        public ControlType ControlType { get; set; }
        public bool IsPointedAtDriveParameter { get; set; }
    }
}
