namespace FenveZa.ActivityShell.UI.Ribbon
{
    /// <summary>
    /// A ribbon button: a control that runs its Command with its CommandParameter when pressed.
    /// </summary>
    public interface IRibbonButtonControl : IRibbonControl, IRibbonItem
    {
    }
}
