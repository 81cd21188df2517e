/*
 * Picks the editor template for a parameter editor view model from the type of object it edits.
 * Cached tool parameters get an edit box, a RampSizer gets the ramp sizer editor, and profile
 * selectable parameters get a selection template.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Profiles;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Sizing;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.TemplateSelectors
{
    public class ParameterEditorTemplateSelector: DataTemplateSelector
    {
        public DataTemplate ParameterEditBoxDataTemplate { get; set; }
        public DataTemplate SelectableParameterDataTemplate { get; set; }
        public DataTemplate RampSizerDataTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var vm = item as ParameterEditorViewModel;
            if (vm != null)
            {
                // The checks run in this order and the first match wins. Items that are not a
                // ParameterEditorViewModel, null items and unmatched editable objects all fall
                // through to null.
                if (vm.EditableObject is ICachedToolParameter)
                {
                    return ParameterEditBoxDataTemplate;
                }

                if (vm.EditableObject is RampSizer)
                {
                    return RampSizerDataTemplate;
                }

                if (vm.EditableObject is SelectableParameters.ProfileSelectableParameter)
                {
                    return SelectableParameterDataTemplate;
                }
            }
            return null;
        }

    }
}
