namespace RENLEZA.Aoi.DataModel.ParameterSetting
{
    /// <summary>
    /// Parameter Setting Name interface.
    /// </summary>
    public interface IParameterSettingName
    {
        /// <summary>
        /// Gets or sets the parameter name.
        /// </summary>
        string ParameterName { get; set; }
    }
}
