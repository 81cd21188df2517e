namespace FenveZa.Connect.Views.MediaCard.Dialogs
{
    /// <summary>
    /// The kind of file the save dialog writes to the card.
    /// </summary>
    public enum GeneratedFileTypes
    {
        ParameterFile,
        MacroFile,
        BootableCloneFile
    }
}
