namespace FenveZa.Setup.Controls.Parameters.Terminal
{
    /// <summary>
    /// Which terminals TerminalDefinitionSource builds: all, only digital or only analogue ones.
    /// </summary>
    public enum TerminalFilter
    {
        None,
        DigitalOnly,
        AnalogueOnly
    }
}
