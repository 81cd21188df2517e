namespace FenveZa.Services.Files
{
    /// <summary>
    /// The kind of a file in a file store, guessed from its extension. Callers use two names for the
    /// parameter and macro kinds; both stand for the same value.
    /// </summary>
    public enum KnownFileTypes
    {
        Unknown = 0,
        ParameterFile = 1,
        PrmDatFile = ParameterFile,
        MacroParameterFile = 2,
        MacroPrmFile = MacroParameterFile,
        CustomListFile = 3,
        // Names the parameter listings view (088) uses for a custom list (an XML listing of parameters).
        XmlListing = CustomListFile,
        DriveFilter = CustomListFile,
        // Names the media card manager (FenveZa.Connect.Views.MediaCard) uses.
        Parameter = ParameterFile,
        MacroParameter = MacroParameterFile,
        // Names the transfer commands (FenveZa.Services.TransferManager.UI) use for the files a drive takes.
        TypeP = ParameterFile,
        TypeF = MacroParameterFile,
        // Name the basic project features (FenveZa.Virgo.Project.BasicFeatures) use for a file they open in the parameter file editor.
        ParFile = ParameterFile
    }
}
