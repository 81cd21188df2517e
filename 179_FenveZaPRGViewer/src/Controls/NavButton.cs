/*
 * Adds to a WPF button a Direction dependency property and a bubbling NavButtonClicked routed
 * event, which is raised with that direction on every click.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.PRG_Viewer.EventArgs;

namespace FenveZa.PRG_Viewer.Controls
{
    /// <summary>
    /// The back or forward button of the viewer: a click raises <see cref="NavButtonClickedEvent"/>
    /// with the button's <see cref="Direction"/>.
    /// </summary>
    public class NavButton : Button
    {
        /// <summary>
        /// Defaults to NavigationDirection.None until a direction is set.
        /// </summary>
        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.Register(nameof(Direction), typeof(NavigationDirection), typeof(NavButton), new PropertyMetadata(NavigationDirection.None));

        /// <summary>
        /// Bubbles, so a container can handle clicks from several buttons in one place.
        /// </summary>
        public static readonly RoutedEvent NavButtonClickedEvent =
            EventManager.RegisterRoutedEvent(nameof(NavButtonClicked), RoutingStrategy.Bubble, typeof(NavButtonClickedEventHandler), typeof(NavButton));

        public NavigationDirection Direction
        {
            get => (NavigationDirection)GetValue(DirectionProperty);
            set => SetValue(DirectionProperty, value);
        }

        public event NavButtonClickedEventHandler NavButtonClicked
        {
            add => AddHandler(NavButtonClickedEvent, value);
            remove => RemoveHandler(NavButtonClickedEvent, value);
        }

        protected override void OnClick()
        {
            // base.OnClick runs first, so the ordinary Click event and any command run before
            // NavButtonClicked.
            base.OnClick();
            RaiseEvent(new NavButtonClickedEventArgs(NavButtonClickedEvent, this, Direction));
        }
    }

    public delegate void NavButtonClickedEventHandler(object sender, NavButtonClickedEventArgs e);
}
