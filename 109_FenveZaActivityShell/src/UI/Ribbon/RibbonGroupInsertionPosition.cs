/*
 * Lists the places a group can be inserted: Default, Start or End.
 */
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public enum RibbonGroupInsertionPosition
    {
        Default,
        Start,
        End
    }
}
