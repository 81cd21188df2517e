/*
 * Picks the graph template for a profile segment from its runtime movement class: jerk,
 * acceleration or constant speed, with each template supplied through a property.
 */
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.TemplateSelectors
{
    public class GraphSegmentTemplateSelector: DataTemplateSelector
    {
        public DataTemplate JerkDataTemplate { get; set; }
        public DataTemplate AccelDataTemplate { get; set; }
        public DataTemplate SpeedDataTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is JerkMovement)
            {
                return JerkDataTemplate;
            }
            
            if (item is AccelMovement)
            {
                return AccelDataTemplate;
            }

            if (item is SpeedMovement)
            {
                return SpeedDataTemplate;
            }

            // Any other item, including null, gets no template from this selector.
            return null;
        }

    }
}
