/*
 * Simplest parameter-setting row: one parameter name and value tied to a control type.
 */
using RENLEZA.Aoi.Enums.PlcCm;

namespace RENLEZA.Aoi.DataModel.ParameterSetting
{
    internal sealed class ParameterSettingControlTypeValueMap : IParameterSettingControlTypeValueMap
    {
        public string ParameterName { get; set; } = null!;
        public decimal Value { get; set; }
        public ControlType ControlType { get; set; }
    }
}
