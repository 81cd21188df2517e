namespace RENLEZA.Aoi.DataModel
{
    using ParameterSetting;

    /// <summary>
    /// Rtmoe Parameter Value Pointer Map Interface.
    /// </summary>
    public interface IRtmoeParameterValuePointerMap : IParameterSettingPointer, IParameterSettingValue
    {
        /// <summary>
        /// Gets or sets a value indicating whether the possible source is the value producer.
        /// </summary>
        bool IsProducer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is the value pointer.
        /// </summary>
        bool IsPointer { get; set; }
    }
}
