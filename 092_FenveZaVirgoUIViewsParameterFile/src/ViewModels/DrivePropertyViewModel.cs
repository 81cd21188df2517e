/*
 * Holds the parameter file that the editor's drive properties page shows. The constructor sets it
 * without notifying anyone, while replacing it through ParameterFile raises PropertyChanged so
 * that bindings pick up the new file.
 */
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Services.Devices.Parameters;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels
{
    /// <summary>
    /// The editor's drive properties page, over the file being edited.
    /// </summary>
    public class DrivePropertyViewModel : ViewModelBase
    {
        private IExtendedParameterFile _parameterFile;

        public DrivePropertyViewModel(IExtendedParameterFile parameterFile)
        {
            _parameterFile = parameterFile;
        }

        public IExtendedParameterFile ParameterFile
        {
            get { return _parameterFile; }
            set
            {
                _parameterFile = value;
                RaisePropertyChanged("ParameterFile");
            }
        }
    }
}
