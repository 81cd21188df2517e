namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.ParameterValues
{
    /// <summary>
    /// Values of the drive's control mode parameter (ParameterNames.ControlMode): straight to the floor, or down to
    /// the creep speed first. The drive's numbering is given nowhere: chosen in this order.
    /// </summary>
    public enum ControlMode
    {
        DirectToFloor,
        CreepToFloor
    }
}
