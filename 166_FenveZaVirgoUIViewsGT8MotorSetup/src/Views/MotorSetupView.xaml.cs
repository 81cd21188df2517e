/*
 * Code-behind for the motor setup control, which keeps the MotorSetupViewModel taken from its
 * DataContext. When a thermistor type is picked, it writes the type and a preset pair of
 * thresholds into that view model's parameters. The fault-detection combo shows or hides the
 * threshold fields. The type handler uses _vm without a null check, so a MotorSetupViewModel must
 * be the DataContext before a type is selected.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.Views
{
    /// <summary>
    /// Interaction logic for MotorSetupView.xaml
    /// </summary>
    public partial class MotorSetupView : UserControl
    {
        #region Member attributes

        /// <summary>
        /// The MotorSetupViewModel 
        /// </summary>
        private MotorSetupViewModel _vm = null;

        #endregion Member attributes

        #region Constructor

        /// <summary>
        /// Constructor for the MotorSetupView
        /// </summary>
        public MotorSetupView()
        {
            InitializeComponent();

            // Subscribing here, right after InitializeComponent, means _vm is captured whenever
            // the DataContext is set or replaced.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(OnMotorSetupViewDataContextChanged);
        }

        #endregion Constructor

        #region Event Handling
        
        private void OnMotorSetupViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other DataContext type is ignored, so _vm keeps its previous value.
            if (e.NewValue is MotorSetupViewModel)
            {
                _vm = e.NewValue as MotorSetupViewModel;
            }
        }
        
        private void ComboBoxTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 means nothing is selected, so no parameter is written.
            if (ThermistorType.SelectedIndex == -1)
            {
                return;
            }

            // When the type parameter is already in the Valid state, the handler returns without
            // writing the type or the thresholds.
            if (_vm.ThermistorTypeParameter.ParameterValidState == FenveZa.Parameters.UiValidStatus.Valid)
            {
                return;
            }

            int index = this.ThermistorType.SelectedIndex;

            // Set the ThermistorType
            _vm.ThermistorTypeParameter.Value = index;
          
            // Indices 0 and 2 get one threshold pair and 1 and 3 another; for example, index 1
            // gives trip 1223 and reset 729. Any other index sets only the type.
            switch (index)
            {
                case 0:
                case 2:
                    _vm.ThermistorTripThresholdParameter.Value = 3300;
                    _vm.ThermistorResetThresholdParameter.Value = 1800;
                    _vm.ThermistorFaultDetectionParameter.Value = 1;

                    break;
                case 1:
                case 3:
                    _vm.ThermistorTripThresholdParameter.Value = 1223;
                    _vm.ThermistorResetThresholdParameter.Value = 729;
                    _vm.ThermistorFaultDetectionParameter.Value = 1;

                    break;
            }
        }

        private void ComboBoxFaultSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 hides both threshold controls, and any other index shows them.
            if (FaultDetect.SelectedIndex == 0)
            {
                TripThreshold.Visibility = Visibility.Collapsed;
                ResetThreshold.Visibility = Visibility.Collapsed;
            }
            else
            {
                TripThreshold.Visibility = Visibility.Visible;
                ResetThreshold.Visibility = Visibility.Visible;
            }
        }

        #endregion Event Handling
    }
}
