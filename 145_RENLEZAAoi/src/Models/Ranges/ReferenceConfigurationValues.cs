namespace RENLEZA.Aoi.Models.Ranges
{
    /// <summary>
    /// Values of the S100 reference configuration parameter that the control page sets the inputs up for. MultiSpeed,
    /// MOP and Binary are 2, 3 and 4, the values whose preset selectors the control page lists; the others are chosen
    /// (the tree gives none), in the order the control page handles them.
    /// </summary>
    public enum ReferenceConfigurationValues
    {
        PresetSpeedTorque = 1,
        MultiSpeed = 2,
        MOP = 3,
        Binary = 4,
        DigitalReference = 5,
        DigitalReferencePowerupValue = 6,
        FrequencyReference = 7,
        PidControl = 8,
        PidControlMultiSpeedFF = 9
    }
}
