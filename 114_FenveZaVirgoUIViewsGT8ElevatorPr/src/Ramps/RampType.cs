namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Ramps
{
    /// <summary>
    /// The ramps of the travel profile, each a jerk, an acceleration and a jerk.
    /// </summary>
    public enum RampType
    {
        OptAccel,
        MainAccel,
        MainDecel,
        CreepDecel
    }
}
