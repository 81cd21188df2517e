namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements
{
    /// <summary>
    /// The segments of the travel profile in travel order (a movement's sequence number is its member's value):
    /// the start optimiser's ramp and speed, the ramp to the operating speed, the ramp down and the creep to the
    /// floor. The speed segments' names end in "Speed".
    /// </summary>
    public enum MovementType
    {
        OptJerk1,
        OptAccel,
        OptJerk2,
        OptSpeed,
        MainJerk1,
        MainAccel,
        MainJerk2,
        OperatingSpeed,
        MainJerk3,
        MainDecel,
        MainJerk4,
        CreepSpeed,
        CreepJerk1,
        CreepDecel,
        CreepJerk2
    }
}
