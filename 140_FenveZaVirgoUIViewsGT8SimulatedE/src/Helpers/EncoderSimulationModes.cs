namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Helpers
{
    /// <summary>
    /// Encoder simulation modes, numbered as the simulation mode parameter values; NotSelected
    /// lies outside them.
    /// </summary>
    public enum EncoderSimulationModes
    {
        NotSelected = 100,
        Hardware = 0,
        LinesPerRevolution = 1,
        Ratio = 2,
        SSI = 3
    }
}
