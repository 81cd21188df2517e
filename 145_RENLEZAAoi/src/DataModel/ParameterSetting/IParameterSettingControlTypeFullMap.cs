namespace RENLEZA.Aoi.DataModel.ParameterSetting
{
    /// <summary>
    /// Parameter Setting Control Type Full Map Interface.
    /// </summary>
    public interface IParameterSettingControlTypeFullMap : IParameterSettingControlTypeFixedSourceMap
    {
        /// <summary>
        /// Gets or sets a value indicating whether the this instance is drive parameter.
        /// </summary>
        bool IsDriveParameter { get; set; }
    }
}
