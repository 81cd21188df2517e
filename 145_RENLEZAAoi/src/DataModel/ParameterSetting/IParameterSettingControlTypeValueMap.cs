namespace RENLEZA.Aoi.DataModel.ParameterSetting
{
    using RENLEZA.Aoi.Enums.PlcCm;

    /// <summary>
    /// Parameter Setting Control Type Value Map interface.
    /// </summary>
    public interface IParameterSettingControlTypeValueMap : IParameterSettingValue
    {
        /// <summary>
        /// Gets or sets the control type.
        /// </summary>
        ControlType ControlType { get; set; }
    }
}
