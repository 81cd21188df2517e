/*
 * A toggle button that shows a gray outline while checked and a transparent one while unchecked,
 * and carries bindable commands and an image. OnApplyTemplate finds the template's OuterBorder and
 * gives it this instance's BrushBorderColor. After that, OnChecked and OnUnchecked only change
 * that brush's Color, so the border updates in place without being reassigned.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RENLEZA.Aoi.CustomizeControls
{
    /// <summary>
    ///     Interaction logic for GroupToggleButton user control.
    /// </summary>
    public partial class GroupToggleButton
    {
        private Border _outerBorder;
        public static readonly Color GrayColor = Color.FromRgb(109, 111, 113);
        /// <summary>
        /// Static, so one brush instance is shared by every GroupToggleButton.
        /// </summary>
        public static readonly SolidColorBrush ColorBrushText = new SolidColorBrush(GrayColor);
        /// <summary>
        /// Each instance has its own brush, so checking one button never recolors another; it
        /// starts transparent, which matches the unchecked state.
        /// </summary>
        public SolidColorBrush BrushBorderColor = new SolidColorBrush(Colors.Transparent);

        /// <summary>
        /// The four command properties are registered without metadata, so each is null until it is
        /// set or bound.
        /// </summary>
        public static DependencyProperty CommandMouseEnterProperty =
            DependencyProperty.Register("CommandMouseEnter", typeof (ICommand), typeof (GroupToggleButton));

        public static DependencyProperty CommandMouseLeaveProperty =
           DependencyProperty.Register("CommandMouseLeave", typeof (ICommand), typeof (GroupToggleButton));

        public static DependencyProperty CommandCheckedProperty =
               DependencyProperty.Register("CommandChecked", typeof(ICommand), typeof(GroupToggleButton));

        public static DependencyProperty CommandUncheckedProperty =
          DependencyProperty.Register("CommandUnchecked", typeof(ICommand), typeof(GroupToggleButton));

        public GroupToggleButton()
        {
            InitializeComponent();
        }


        public ICommand CommandMouseEnter
        {
            get { return (ICommand) GetValue(CommandMouseEnterProperty); }
            set { SetValue(CommandMouseEnterProperty, value); }
        }

        public ICommand CommandMouseLeave
        {
            get { return (ICommand)GetValue(CommandMouseLeaveProperty); }
            set { SetValue(CommandMouseLeaveProperty, value); }
        }

        public ICommand CommandUnchecked
        {
            get { return (ICommand)GetValue(CommandUncheckedProperty); }
            set { SetValue(CommandUncheckedProperty, value); }
        }
        public ICommand CommandChecked
        {
            get { return (ICommand)GetValue(CommandCheckedProperty); }
            set { SetValue(CommandCheckedProperty, value); }
        }

        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
            "Image", typeof (BitmapImage), typeof (GroupToggleButton));

        public BitmapImage Image
        {
            get { return (BitmapImage) GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // This gives null when the template has no element named OuterBorder or that element
            // is not a Border, and the method then leaves the appearance alone.
            _outerBorder = Template.FindName("OuterBorder", this) as Border;

            if (_outerBorder == null)
                return;

            _outerBorder.BorderBrush = BrushBorderColor;
            // Uses IsEnabled as it is when the template is applied: enabled gives 1, disabled
            // gives 0.4.
            _outerBorder.Opacity = IsEnabled ? 1 : .4;
        }
        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            // Changing the Color is enough; if the template is not applied yet, OnApplyTemplate
            // later hands the border this brush with its current color.
            BrushBorderColor.Color = GrayColor;
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            BrushBorderColor.Color = Colors.Transparent;

        }
    }
}
