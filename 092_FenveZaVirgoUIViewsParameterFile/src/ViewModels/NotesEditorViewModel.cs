using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Services.Devices.Parameters;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels
{
    /// <summary>
    /// The editor's notes page: the user notes the file keeps in its "UserNotes" property (the
    /// property the printed file and the custom list notes dialog read).
    /// </summary>
    public class NotesEditorViewModel : ViewModelBase
    {
        private const string UserNotesProperty = "UserNotes";

        private IExtendedParameterFile _parameterFile;

        public NotesEditorViewModel(IExtendedParameterFile parameterFile)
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
                RaisePropertyChanged("Notes");
            }
        }

        /// <summary>
        /// Gets or sets the notes; a change marks the file modified so the editor asks to save it.
        /// </summary>
        public string Notes
        {
            get { return _parameterFile?.GetPropertyValue(UserNotesProperty, string.Empty) ?? string.Empty; }
            set
            {
                if (_parameterFile == null || value == Notes)
                    return;

                _parameterFile.SetProperty(UserNotesProperty, value);
                _parameterFile.Modified = true;
                RaisePropertyChanged("Notes");
            }
        }
    }
}
