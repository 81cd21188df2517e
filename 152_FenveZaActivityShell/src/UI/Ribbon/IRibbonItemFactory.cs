using FenveZa.ActivityShell.Commands;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonItemFactory
    {
        /// <summary>
        /// Factory for creating IRibbonItems from their base type
        /// </summary>
        T Create<T>();

        /// <summary>
        /// Factory for creating Control adapters from shell Commands for display in the UI
        /// </summary>
        T Create<T>(Command command);

        /// <summary>
        /// Factory for creating Separators (spacers) from markup
        /// By design Separators do not support Commands
        /// </summary>
        T Create<T>(string Label);

        /// <summary>
        /// Builds the control identified by ControlID, already populated using Parameter.
        /// </summary>
        IRibbonItem CreatePopulatedControl(string ControlID, object Parameter);
    }
}
