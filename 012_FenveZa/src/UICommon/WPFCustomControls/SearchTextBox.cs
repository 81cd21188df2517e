using System.Windows;
using System.Windows.Controls;

namespace FenveZa.UICommon.WPFCustomControls
{
    /// <summary>
    /// Text box that raises Search each time its text changes, so a picker can filter as the
    /// user types. Callers give it their own template.
    /// </summary>
    public class SearchTextBox : TextBox
    {
        public static readonly RoutedEvent SearchEvent =
            EventManager.RegisterRoutedEvent("Search", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));

        public event RoutedEventHandler Search
        {
            add { AddHandler(SearchEvent, value); }
            remove { RemoveHandler(SearchEvent, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            RaiseEvent(new RoutedEventArgs(SearchEvent));
        }
    }
}
