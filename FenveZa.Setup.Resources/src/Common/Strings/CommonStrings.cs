namespace FenveZa.Setup.Resources.Common.Strings
{
    /// <summary>
    /// Keys of the texts shared by the setup tools; CommonStringsToStringConverter gives the text.
    /// </summary>
    public enum CommonStrings
    {
        Add_FolderCommand,
        Delete,
        ProductInstall_Save_disabled,
        SR_Menu,
        StatusTripCaption,
        Tool_Cancel,
        ToolTipUnAvailable,
        Unavailable,
    }
}
