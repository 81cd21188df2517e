namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements
{
    /// <summary>
    /// The speed segments whose speed is chosen from the drive's profiles (V1 to V10).
    /// </summary>
    public enum SpeedMovementType
    {
        OperatingSpeed,
        CreepSpeed
    }
}
