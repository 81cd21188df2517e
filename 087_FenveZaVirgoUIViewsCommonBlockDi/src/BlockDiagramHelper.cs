namespace FenveZa.Virgo.UI.Views.Common.BlockDiagrams
{
    /// <summary>
    /// Helper class containing methods and properties that are needed for block diagram menus.
    /// </summary>
    internal class BlockDiagramHelper
    {
        /// <summary>
        /// The menu filter argument
        /// </summary>
        public static string MenuFilterArgument = "MenuFilter";

        /// <summary>
        /// The menu number filter argument
        /// </summary>
        public static string MenuNumberFilterArgument = "MenuNumber";
    }
}
