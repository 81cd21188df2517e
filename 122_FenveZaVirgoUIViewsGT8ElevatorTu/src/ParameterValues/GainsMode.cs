namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.ParameterValues
{
    /// <summary>
    /// Values of the drive's Ex00VariableGainsMode parameter. Each name lists the profile parts
    /// whose gains it uses (GainsModeManagerViewModel.IsProfilePartVisible matches on the name).
    /// The drive's numbering is not in the tree: these members are numbered in the Start, Run,
    /// Stop order the callers use.
    /// </summary>
    public enum GainsMode
    {
        Run,
        StartRun,
        RunStop,
        StartRunStop
    }
}
