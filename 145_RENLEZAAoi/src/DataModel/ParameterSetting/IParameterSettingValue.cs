namespace RENLEZA.Aoi.DataModel.ParameterSetting
{
    /// <summary>
    /// Parameter Setting value interface.
    /// </summary>
    public interface IParameterSettingValue : IParameterSettingName
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        decimal Value { get; set; }
    }
}
