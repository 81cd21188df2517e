/*
 * Builds the menu tree for new projects, with one child entry per project template instance,
 * sorted by Index.
 */
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Core;
using FenveZa.Virgo.ProjectActivity.Templates;
using System.ComponentModel.Composition;
using System.Linq;

namespace FenveZa.Virgo.Project.Templates.Visual
{

    [Export("Templates.NewProjectsVisualStructure", typeof(VisualStructure))]
    public class NewProjectsVisualStructure : VisualStructure
    {
        public NewProjectsVisualStructure()
        {
            // Ascending Index gives this order for the templates here: Ethernet, TwinCAT ADS,
            // Bluetooth LE, RTU, gateway, all networks.
            foreach (var projectTemplate in IoC.GetAllInstances<IProjectTemplate>().OrderBy(t => t.Index))
            {
                // DataObject carries the template's Identifier GUID, which links a chosen entry
                // back to its template.
                this.Add(new VisualStructure
                {
                    Text = projectTemplate.DisplayName,
                    ToolTip = projectTemplate.Description,
                    ImageUri = projectTemplate.ImageUri,
                    DataObject = projectTemplate.Identifier
                });
            }
        }
    }
}
