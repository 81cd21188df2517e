/*
 * Code-behind for a thermistor settings view that exposes a bindable visibility setting for its
 * threshold section.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.MotorSetup.Views
{
    public partial class ThermistorConfiguration : UserControl
    {
        /// <summary>
        /// The default is Collapsed, so thresholds stay hidden until a binding, style or setter
        /// assigns another value.
        /// </summary>
        private static readonly DependencyProperty ThresholdsVisibilityProperty = DependencyProperty.Register("ThresholdsVisibility", typeof(Visibility), typeof(ThermistorConfiguration), new UIPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Goes through GetValue and SetValue so that XAML bindings can drive the value.
        /// </summary>
        public Visibility ThresholdsVisibility
        {
            get { return (Visibility)GetValue(ThresholdsVisibilityProperty); }
            set { SetValue(ThresholdsVisibilityProperty, value); }
        }

        #region Initialization

        /// <summary>
        /// Initializes the user control.
        /// </summary>
        public ThermistorConfiguration()
        {
            this.InitializeComponent();
        }

        #endregion Initialization
    }
}
