/*
 * Tools node for a safety option: it groups views from three categories and, when the device is an
 * option, also adds a dashboard entry for the option's slot on its parent drive.
 */
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Devices;
using FenveZa.Identification;
using FenveZa.Slots;
using FenveZa.Virgo.Project.Drives.Strings;

namespace FenveZa.Virgo.Project.Drives.Visual.Tools
{
    public sealed class SafetyToolsVisualStructure : ToolsVisualStructure
    {
        public SafetyToolsVisualStructure(IDevice device)
            : base(device)
        {
        }

        protected override string CategoryName
        {
            // The base splits this on ';' into the three category names a view may match.
            get { return "Root.SafetyTools;Root.SafetyDiagnostics;Root.SafetyReports"; }
        }

        protected override string Label
        {
            get { return SR.SafetyToolsVisualStructure_Text; }
        }

        protected override void AddChildren()
        {
            // A device that is not an option gets no children at all, not even the category views.
            IOption safetyOption = _device as IOption;
            if (safetyOption != null)
            {
                // The parent drive must implement ISlotAccessor or the cast throws, while a null
                // parent gives a dashboard with a null data object. The Uri constructor below
                // needs Image to be an absolute URI.
                var dashboardSlot = ((ISlotAccessor)safetyOption.ParentDrive)?.Slot(safetyOption.SlotNumber);
                VisualStructure dashboardVisualStructure = new VisualStructure
                {
                    DataObject = dashboardSlot,
                    Text = SR.Dashboard,
                    ImageUri = new System.Uri(safetyOption.Image),
                };
                InsertChild(dashboardVisualStructure);

                base.AddChildren();
            }
        }
    }
}
