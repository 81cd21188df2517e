namespace FenveZa.Parameters.Raw
{ 
    /// <summary>
    /// RPF shares value 1 with Normal, so Enum.ToString and switches cannot tell them apart.
    /// </summary>
    public enum RawParameterFileType
    {
        Unknown = 0,
        Normal = 1,
        DifferenceFromDefault = 2,
        Macro = 3,
        Optimised = 4,

        // .rpf specific enums
        RPF = 1,
        // Names the transfer manager's parameter download (FenveZa.Services.Transfer.TransferManager) uses:
        // slot 0 of a difference file, the other slots, and a macro file.
        IntelHex = DifferenceFromDefault,
        ParFile = Normal,
        MacroIntelHex = Macro,
        // The media card manager's name (FenveZa.Connect.Views.MediaCard) for a parameter file.
        Parameter = Normal,
        // The name the add-drives command (FenveZa.Virgo.Project.Drives) uses for a file whose header names the drive.
        ClassifierFile = Normal
    }
}
