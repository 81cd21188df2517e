using FenveZa.Services.Devices.Parameters;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels
{
    /// <summary>
    /// The parameter picker shown when the macro file being edited is a custom list.
    /// </summary>
    public class CustomListNavigationViewModel : MacroNavigationViewModel
    {
        public CustomListNavigationViewModel(ParFileEditorViewModel mainViewModel, IExtendedParameterFile parameterFile)
            : base(mainViewModel, parameterFile)
        {
        }
    }
}
