/*
 * Chooses the speed editor template. Profile selectable parameters get an edit box, which is
 * switchable when their profile manager is a creep speed manager and fixed otherwise. Cached tool
 * parameters get the plain parameter template.
 */
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Profiles;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.SelectableParameters;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.TemplateSelectors
{
    public class SpeedEditorTemplateSelector: DataTemplateSelector
    {
        public DataTemplate ParameterDataTemplate { get; set; }
        public DataTemplate FixedSpeedEditBoxDataTemplate { get; set; }
        public DataTemplate SwitchableSpeedEditBoxDataTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // This is tested before ICachedToolParameter, so an item that is both gets a speed
            // edit box. Anything else, or null, gets no template.
            if (item is ProfileSelectableParameter)
            {
                if ((item as ProfileSelectableParameter).ProfileManager is CreepSpeedProfileManager)
                {
                    return SwitchableSpeedEditBoxDataTemplate;
                }
                return FixedSpeedEditBoxDataTemplate;
            }

            if (item is ICachedToolParameter)
            {
                return ParameterDataTemplate;
            }

            return null;
        }

    }
}
