using System.Collections.ObjectModel;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.Views.GT8.SharedHomepage.Imports
{
    /// <summary>
    /// Defines the types of ViewInfo used by the HomepageViewModel class
    /// </summary>
    public enum ViewInfoType
    {
        /// <summary>
        /// Indicates an invalid ViewInfo type
        /// </summary>
        None,

        /// <summary>
        /// Indicates a ViewInfo which is a TOOL
        /// </summary>
        Tool,

        /// <summary>
        /// Indicates a ViewInfo which is a VIEW
        /// </summary>
        View
    }

    /// <summary>
    /// Provides an interface to find ViewInfos (compatible with the homepage)
    /// </summary>
    public interface IViewInfoFinder
    {        
        /// <summary>
        /// Returns a collection of MenuItems bound so that selecting the menu item data, issues a toggle JUMPTO of that view
        /// </summary>
        /// <param name="viewInfoType">The type of ViewInfos to return</param>
        /// <param name="viewManager">The viewmanager instance</param>
        /// <param name="drive">The drive</param>
        Collection<ViewInfoAndCommand> GetViewInfoAndCommands(ViewInfoType viewInfoType, IViewManager viewManager, IDevice drive);
    }
}
