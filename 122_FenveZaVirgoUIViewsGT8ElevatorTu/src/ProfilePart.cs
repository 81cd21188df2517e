namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning
{
    /// <summary>
    /// The phases of an elevator run profile that have their own gains.
    /// </summary>
    public enum ProfilePart
    {
        Start,
        Run,
        Stop
    }
}
