namespace FenveZa.Setup.Controls.Help
{
    /// <summary>
    /// What on an element brings up its context help; None leaves it to others (e.g. the help
    /// blob a CTListBoxItem shows).
    /// </summary>
    public enum HelpTriggers
    {
        None
    }
}
