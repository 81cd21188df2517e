namespace RENLEZA.Aoi.DataModel.ParameterSetting
{
    using RENLEZA.Aoi.Constants;

    /// <summary>
    /// Parameter Setting Relation interface.
    /// </summary>
    public interface IParameterSettingRelation : IParameterSettingPointer, IParameterSettingValue
    {
        /// <summary>
        /// Gets or sets the relation.
        /// </summary>
        ParameterRelation Relation { get; set; }
    }
}
