namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.ViewModels
{
    /// <summary>
    /// An entry of the profile's editor list: a drive parameter, a profile selection or a ramp's estimate, each
    /// shown by its own template.
    /// </summary>
    public class ParameterEditorViewModel
    {
        public ParameterEditorViewModel(object editableObject)
        {
            EditableObject = editableObject;
        }

        public object EditableObject { get; private set; }
    }
}
