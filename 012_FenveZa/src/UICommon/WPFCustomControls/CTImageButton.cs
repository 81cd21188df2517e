/*
 * Defines a button control, shown in the designer toolbox and built on ButtonBase, that carries a
 * label, a description, an orientation and two image slots, small and large, for its template to
 * display. Each image slot can be set directly or filled from a PredefinedIcons value. Changing
 * IconSmall or IconLarge runs a callback that looks the icon up in PredefinedIconStore and writes
 * the result into the matching image property. The class also supplies its own UI Automation peer
 * and an internal click entry point, so that peer can start the button's normal click handling.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;


namespace FenveZa.UICommon.WPFCustomControls
{
    [System.ComponentModel.ToolboxItem(true)]
    public class CTImageButton
        : ButtonBase
    {
        /// <summary>
        /// Runs once for the type before first use. Without this override the control would keep
        /// ButtonBase's default style key and would not pick up a template keyed to CTImageButton.
        /// </summary>
        static CTImageButton()
        {
            //This OverrideMetadata call tells the system that this element wants to provide
            //a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CTImageButton), new FrameworkPropertyMetadata(typeof(CTImageButton)));
        }

        /// <summary>
        /// Label defaults to an empty string, while Description and both image slots default to
        /// null and Orientation defaults to Horizontal.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(CTImageButton), new UIPropertyMetadata(""));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(CTImageButton), new UIPropertyMetadata(null));
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(CTImageButton), new UIPropertyMetadata(Orientation.Horizontal));
        public static readonly DependencyProperty ImageSourceLargeProperty = DependencyProperty.Register("ImageSourceLarge", typeof(ImageSource), typeof(CTImageButton), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ImageSourceSmallProperty = DependencyProperty.Register("ImageSourceSmall", typeof(ImageSource), typeof(CTImageButton), new UIPropertyMetadata(null));
        /// <summary>
        /// The icon properties default to None. Their callbacks fire only on an actual change of
        /// value, so the default never writes to the image slots.
        /// </summary>
        public static readonly DependencyProperty IconSmallProperty = DependencyProperty.Register("IconSmall", typeof(PredefinedIcons), typeof(CTImageButton), new UIPropertyMetadata(PredefinedIcons.None, OnPredefinedIconSmallChanged));
        public static readonly DependencyProperty IconLargeProperty = DependencyProperty.Register("IconLarge", typeof(PredefinedIcons), typeof(CTImageButton), new UIPropertyMetadata(PredefinedIcons.None, OnPredefinedIconLargeChanged));

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public ImageSource ImageSourceSmall
        {
            get { return (ImageSource)GetValue(ImageSourceSmallProperty); }
            set { SetValue(ImageSourceSmallProperty, value); }
        }

        public ImageSource ImageSourceLarge
        {
            get { return (ImageSource)GetValue(ImageSourceLargeProperty); }
            set { SetValue(ImageSourceLargeProperty, value); }
        }

        public PredefinedIcons IconSmall
        {
            get { return (PredefinedIcons)GetValue(IconSmallProperty); }
            set { SetValue(IconSmallProperty, value); }
        }

        public PredefinedIcons IconLarge
        {
            get { return (PredefinedIcons)GetValue(IconLargeProperty); }
            set { SetValue(IconLargeProperty, value); }
        }

        /// <summary>
        /// Translates IconSmall into ImageSourceSmall: null or None clears the slot, and any other
        /// icon is fetched with GetIconImage16. This write replaces whatever ImageSourceSmall held,
        /// and a later direct assignment to ImageSourceSmall replaces the icon image in turn, so
        /// the most recent write wins.
        /// </summary>
        private static void OnPredefinedIconSmallChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ib = (CTImageButton)d;
            if (e.NewValue == null)
            {
                ib.ImageSourceSmall = null;
            }
            else
            {
                var icon = (PredefinedIcons)e.NewValue;
                if (icon == PredefinedIcons.None)
                {
                    ib.ImageSourceSmall = null;
                }
                else
                {                    
                    ib.ImageSourceSmall = PredefinedIconStore.GetIconImage16(icon);
                }
            }
        }

        /// <summary>
        /// Works like the small-icon callback but fills the large slot through GetIconImage32, so
        /// one icon value can give different images in the two slots.
        /// </summary>
        private static void OnPredefinedIconLargeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ib = (CTImageButton)d;
            if (e.NewValue == null)
            {
                ib.ImageSourceLarge = null;
            }
            else
            {
                var icon = (PredefinedIcons)e.NewValue;
                if (icon == PredefinedIcons.None)
                {
                    ib.ImageSourceLarge = null;
                }
                else
                {
                    ib.ImageSourceLarge = PredefinedIconStore.GetIconImage32(icon);
                }
            }
        }

        /// <summary>
        /// Returning the custom peer lets automation clients see the class name, the Label-based
        /// name and the Invoke pattern defined in CTImageButtonAutomationPeer.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CTImageButtonAutomationPeer(this);
        }

        /// <summary>
        /// Method set to internal to allow the Automation Peer class to call it 
        /// </summary>
        internal void AutomationButtonBaseClick()
        {
            // ButtonBase.OnClick is protected, so this wrapper is how the peer, a separate class,
            // raises the same click handling that a mouse or keyboard click would.
            base.OnClick();
        }
    }
}
