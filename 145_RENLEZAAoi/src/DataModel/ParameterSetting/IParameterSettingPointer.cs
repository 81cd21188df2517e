namespace RENLEZA.Aoi.DataModel.ParameterSetting
{
    /// <summary>
    /// Parameter Setting Pointer interface.
    /// </summary>
    public interface IParameterSettingPointer : IParameterSettingName
    {
        /// <summary>
        /// Gets or sets the name of the pointed at parameter.
        /// </summary>
        string PointedAtParameterName { get; set; }
    }
}
