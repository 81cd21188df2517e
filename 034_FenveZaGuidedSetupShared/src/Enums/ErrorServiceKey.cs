namespace FenveZa.GuidedSetup.Shared.Enums
{
    public enum ErrorServiceKey
    {
        /// <summary>
        /// The explicit codes identify each error and must stay fixed.
        /// </summary>
        None = 0,
        MachineTypeNotSelected = 1,
        DriveModeError = 2,
        MissingSelectedEthernetDevice = 3,
        /// <summary>
        /// The Velocity limit of the drive is being decreased, which would lead to faults while the motor and drive maintain the locking speed
        /// </summary>
        EgbLockingSpeedBandParameter = 4,
        UnitScalingRatioOutsideLimits = 5,
        // The unit configuration errors the PLC controlled motion units page (033) shows; codes not known, so clear of the others.
        ParametersUnitConfig = 100,
        ParametersUnitConfigLimits = 101,
    }
}
