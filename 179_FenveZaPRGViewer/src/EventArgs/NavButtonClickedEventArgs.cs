/*
 * Routes a navigation button click as a WPF routed event carrying the requested direction.
 */
using System.Windows;

namespace FenveZa.PRG_Viewer.EventArgs
{
    public class NavButtonClickedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// A public field set by the constructor to None, Back or Forward.
        /// </summary>
        public NavigationDirection Direction;

        public NavButtonClickedEventArgs(RoutedEvent routedEvent, object source, NavigationDirection direction) : base(routedEvent, source)
        {
            Direction = direction;
        }
    }
}
