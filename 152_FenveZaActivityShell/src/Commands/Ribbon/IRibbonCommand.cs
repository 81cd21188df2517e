namespace FenveZa.ActivityShell.Commands.Ribbon
{
    /// <summary>
    /// Marks a command that is shown on the ribbon (file menu, project tab, device groups).
    /// </summary>
    public interface IRibbonCommand
    {
    }
}
