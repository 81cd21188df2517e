using QuaneniaSoftware.Windows.Controls.Editors;
using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.ViewModels.Helpers
{
    /// <summary>
    /// One cell of the simulation figure: up to two labels with their spinners, or an image. Null texts
    /// become empty strings.
    /// </summary>
    public class ParameterRepresentationHelperViewModel : ViewModelBase
    {
        public ParameterRepresentationHelperViewModel(string label1 = null, string label2 = null, Int32EditBox spinner1 = null,
            Int32EditBox spinner2 = null, string imagePath = null)
        {
            Label1 = label1 ?? string.Empty;
            Label2 = label2 ?? string.Empty;
            Spinner1 = spinner1;
            Spinner2 = spinner2;
            ImagePath = imagePath ?? string.Empty;
        }

        public string Label1 { get; }

        public string Label2 { get; }

        public Int32EditBox Spinner1 { get; }

        public Int32EditBox Spinner2 { get; }

        public string ImagePath { get; }
    }
}
