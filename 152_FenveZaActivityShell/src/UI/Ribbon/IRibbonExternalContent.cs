namespace FenveZa.ActivityShell.UI.Ribbon
{
    /// <summary>
    /// Interface for external <see cref="IRibbonItem"/> content represented by an <see cref="IRibbonGroup"/> 
    /// </summary>
    public interface IRibbonExternalContent : IRibbonGroup
    {
        /// <summary>
        /// Represented externall content that will be consumed by the ribbon
        /// </summary>
        object Content { get; set; }
    }
}
