namespace FenveZa.Parameters
{
    /// <summary>
    /// Naming of the parameter number layout; the shown code gives each member a name only, with no
    /// digit widths attached.
    /// </summary>
    public enum ParameterNumberFormat
    {
        TwoTwo,
        ThreeThree,
        TwoThree,
        ThreeTwo,
        /// <summary>Menu and parameter joined by a full stop (written as TwoTwo).</summary>
        FullStop,
        /// <summary>Menu and parameter as the GT8 tool parameter keys give them (menu.ppp).</summary>
        MMMMNN,
        // The name the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        MenuDotParameter = FullStop
    }
}
