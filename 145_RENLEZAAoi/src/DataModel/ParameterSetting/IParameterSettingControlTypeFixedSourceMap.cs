namespace RENLEZA.Aoi.DataModel.ParameterSetting {
    using RENLEZA.Aoi.Enums.PlcCm;

    /// <summary>
    /// Parameter Setting Control Type Fixed Source Map Interface.
    /// </summary>
    public interface IParameterSettingControlTypeFixedSourceMap : IParameterSettingRelation {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is pointed at drive parameter.
        /// </summary>
        bool IsPointedAtDriveParameter { get; set; }

        /// <summary>
        /// Gets or sets the control type.
        /// </summary>
        ControlType ControlType { get; set; }
    }
}
