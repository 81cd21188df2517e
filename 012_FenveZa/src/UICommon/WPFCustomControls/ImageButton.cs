/*
 * Defines a Button subclass with a single image slot. The slot can be set directly or filled from
 * a predefined icon, using the same lookup as CTImageButton's small slot.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenveZa.UICommon.WPFCustomControls
{
    public class ImageButton : Button
    {
        static ImageButton()
        {
            //This OverrideMetadata call tells the system that this element wants to provide
            //a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(ImageButton), new UIPropertyMetadata(null));

        /// <summary>
        /// Icon defaults to None. Only a change of value runs OnPredefinedIconChanged, which
        /// overwrites ImageSource, and a later direct ImageSource assignment overwrites it back.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(PredefinedIcons), typeof(ImageButton), new UIPropertyMetadata(PredefinedIcons.None, OnPredefinedIconChanged));

        public PredefinedIcons Icon
        {
            get { return (PredefinedIcons)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// Null or None clears ImageSource. Any other icon is looked up with GetIconImage16, not
        /// the 32 variant, so this button gets the same image a CTImageButton small slot would for
        /// that icon.
        /// </summary>
        private static void OnPredefinedIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ib = (ImageButton)d;
            if (e.NewValue == null)
            {
                ib.ImageSource = null;
            }
            else
            {                
                var icon = (PredefinedIcons)e.NewValue;
                if (icon == PredefinedIcons.None)
                {
                    ib.ImageSource = null;
                }
                else
                {
                    ib.ImageSource = PredefinedIconStore.GetIconImage16(icon);
                }
            }
        }
    }
}
