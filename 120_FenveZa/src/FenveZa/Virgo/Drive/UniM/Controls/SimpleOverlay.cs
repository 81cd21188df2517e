/*
 * Defines a content control drawn by a theme style keyed on its own type, exposing corner radius
 * and drop-shadow depth as dependency properties for that template to bind to.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Drive.UniM.Controls
{
    public class SimpleOverlay : ContentControl
    {
        /// <summary>
        /// Reuses Border's corner radius property, so it shares Border's metadata instead of
        /// registering a new one.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = Border.CornerRadiusProperty.AddOwner(typeof(SimpleOverlay));
        /// <summary>
        /// Defaults to 2.0 when nothing sets it.
        /// </summary>
        public static readonly DependencyProperty DropShadowDepthProperty = DependencyProperty.Register("DropShadowDepth", typeof(double), typeof(SimpleOverlay), new UIPropertyMetadata(2.0));

        static SimpleOverlay()
        {
            // Makes WPF look up the default style keyed on SimpleOverlay rather than the one for
            // ContentControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SimpleOverlay), new FrameworkPropertyMetadata(typeof(SimpleOverlay)));
        }

        /// <summary>
        /// Gets/sets the corner radius.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets/sets the drop-shadow depth.
        /// </summary>
        public double DropShadowDepth
        {
            get { return (double)GetValue(DropShadowDepthProperty); }
            set { SetValue(DropShadowDepthProperty, value); }
        }
    }
}
