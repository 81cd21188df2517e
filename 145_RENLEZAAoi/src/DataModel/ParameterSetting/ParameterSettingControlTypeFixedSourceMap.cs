/*
 * Parameter-setting row for a control type: target parameter name, value and relation, plus an
 * optional pointed-at parameter and whether that target is a drive parameter.
 */
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Enums.PlcCm;

namespace RENLEZA.Aoi.DataModel.ParameterSetting
{
    public class ParameterSettingControlTypeFixedSourceMap : IParameterSettingControlTypeFixedSourceMap
    {
        public string ParameterName { get; set; } = null!;
        public string? PointedAtParameterName { get; set; }
        public decimal Value { get; set; }
        public ParameterRelation Relation { get; set; }
        public ControlType ControlType { get; set; }
        public bool IsPointedAtDriveParameter { get; set; }
    }
}
