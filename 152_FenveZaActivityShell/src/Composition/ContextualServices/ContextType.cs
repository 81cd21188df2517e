namespace FenveZa.ActivityShell.Composition.ContextualServices
{
    /// <summary>
    /// The context a command is exported for, in the older ExportCommand form. Shell: the shell
    /// as a whole, not one activity.
    /// </summary>
    public enum ContextType
    {
        Shell
    }
}
