/*
 * Adds a CTBorder choice and a corner radius to ContentControl and registers its own default style
 * key. Neither property has a change callback, so they act only through the style or template that
 * reads them. CTNotificationPanel and CTNotificationButton build on this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Setup.Controls
{
    public class CTPanel : ContentControl
    {
        public static readonly DependencyProperty BorderProperty = DependencyProperty.Register("Border", typeof(CTBorder),
                typeof(CTPanel), new PropertyMetadata(CTBorder.None));

        /// <summary>
        /// Defaults to a radius of 0 on all four corners.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius),
            typeof(CTPanel), new PropertyMetadata(new CornerRadius()));


        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public CTBorder Border
        {
            get { return (CTBorder)GetValue(BorderProperty); }
            set { SetValue(BorderProperty, value); }
        }


        static CTPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CTPanel),
                new FrameworkPropertyMetadata(typeof(CTPanel)));
        }
    }
}
