using System.Collections.Generic;
using System.Windows.Controls;
using FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Helpers;
using FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.ViewModels.Helpers;
using QuaneniaSoftware.Windows.Controls.Editors;

namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Views.Helpers
{
    /// <summary>
    /// Interaction logic for VisualParamsHelper.xaml
    /// </summary>
    public partial class VisualParamsHelper : UserControl
    {
        private string _defaultImagePath = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualParamsHelper"/> class.
        /// </summary>
        /// <param name="simulationMode">The simulation mode.</param>
        /// <param name="labelCollection">The label collection.</param>
        /// <param name="spinnerCollections">The spinner collections.</param>
        /// <param name="imagePath">The image path.</param>
        public VisualParamsHelper(EncoderSimulationModes simulationMode, IList<string> labelCollection, IList<Int32EditBox> spinnerCollections, string imagePath = null)
        {
            // The XAML grid of eleven columns, five rows and five content presenters must exist
            // before the view model is attached.
            this.InitializeComponent();
            this._defaultImagePath = imagePath;
            // The simulation mode travels with the labels and spinners. The lists are passed as
            // given.
            this.DataContext = new VisualParamsHelperViewModel(simulationMode, 
                                                               labelCollection, 
                                                               spinnerCollections);
        }
    }
}
