using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Editors;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewModels.Helpers;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Views.Helpers
{
    /// <summary>
    /// One header slot of the simulation settings: labels, spinners and an image, shown through
    /// its <see cref="ParameterRepresentationHelperViewModel"/>.
    /// </summary>
    public partial class ParameterRepresentationHelper : UserControl
    {
        public ParameterRepresentationHelper(string label1 = null, string label2 = null,
                                             Int32EditBox spinner1 = null, Int32EditBox spinner2 = null,
                                             string imagePath = null)
        {
            InitializeComponent();
            DataContext = new ParameterRepresentationHelperViewModel(label1, label2, spinner1, spinner2, imagePath);
        }
    }
}
