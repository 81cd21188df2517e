namespace RENLEZA.Aoi.Enums {
    /// <summary>
    /// IF a new error is created with validateable content then a new key value must be created and mapped in <see cref="Validation.ErrorService.CheckErrorList"/> to run the validation.
    /// </summary>
    public enum ErrorServiceKey
    {
        /// <summary>
        /// No error key.
        /// </summary>
        None, // Information (hardware selection)

        /// <summary>
        /// No machine type has been selected.
        /// </summary>
        MachineTypeNotSelected, // Error (hardware selection)

        /// <summary>
        /// Invalid drive mode selected.
        /// </summary>
        DriveModeError, // Error (sensorless control)

        /// <summary>
        /// Missing ethernet device and required for user unit scaling.
        /// </summary>
        MissingSelectedEthernetDevice, // Explains why ratios loaded as zero when importing a file with Ratios or configuring user unit scaling (Apply setup network page)

        /// <summary>
        /// Something wrong with EGB locking speed band parameter - zero or greater than 819.1Hz.
        /// </summary>
        EgbLockingSpeedBandParameter, // Explains why EGB is invalid when loading a parameter file

        /// <summary>
        /// Ratio scaling cannot be applied because one or more of the ratio values were outside the ratio setup UI limits.
        /// </summary>
        UnitScalingRatioOutsideLimits // User unit scaling - explains why ratios not applied
    }
}
