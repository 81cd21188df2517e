using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Editors;
using FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.ViewModels.Helpers;

namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Views.Helpers
{
    /// <summary>
    /// Interaction logic for ParameterRepresentationHelper.xaml
    /// </summary>
    public partial class ParameterRepresentationHelper : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterRepresentationHelper"/> class.
        /// </summary>
        /// <param name="label1">The label1.</param>
        /// <param name="label2">The label2.</param>
        /// <param name="spinner1">The spinner1.</param>
        /// <param name="spinner2">The spinner2.</param>
        /// <param name="imagePath">The image path.</param>
        public ParameterRepresentationHelper(string label1 = null,
                                           string label2 = null,
                                           Int32EditBox spinner1 = null,
                                           Int32EditBox spinner2 = null,
                                           string imagePath = null)
        {
            // The XAML grid with its seven named rows is built first, so the view model is
            // attached to a fully loaded control.
            InitializeComponent();
            // Every argument is optional and is passed to the view model as given, nulls included.
            DataContext = new ParameterRepresentationHelperViewModel(label1, label2, spinner1, spinner2, imagePath);
        }
    }
}
