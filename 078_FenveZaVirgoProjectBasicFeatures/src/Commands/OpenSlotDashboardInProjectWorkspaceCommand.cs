/*
 * Project-tree command that opens the drive dashboard for a slot node and selects that slot's tab.
 * It is offered only when the parameter is both a slot and a tree item and the dashboard view info
 * resolves. On execute it checks the same things again and launches the dashboard from the slot
 * item's parent device. It then asks the base to switch tabs.
 */
using NLog;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.Dashboard;
using SR = FenveZa.Virgo.Project.BasicFeatures.Strings.SR;

namespace FenveZa.Virgo.Project.BasicFeatures.Commands
{
    /// <summary>
    /// Command that navigates to the specific slots dashboard for the current drive.
    /// </summary>
    [ExportCommand("Project")]
    public class OpenSlotDashboardInProjectWorkspaceCommand : OpenSlotDashboardBaseCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public OpenSlotDashboardInProjectWorkspaceCommand() :
            base(SR.OpenDashboard, "OpenSlotDashboardInProjectWorkspaceCommand", typeof(Command))
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images\\OpenFolder.png");
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // The parameter must implement ISlot and derive from CTItem at once. The slot supplies
            // the number, and the tree item supplies the parent device.
            return commandContext.Parameter is ISlot
                && commandContext.Parameter is CTItem
                && ViewInfo != null;
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return true;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("Displaying dashboard for option slot");

            if (ViewInfo == null)
            {
                Logger.Debug("Project homepage viewinfo is not defined");
                return;
            }

            var slot = commandContext.Parameter as ISlot;
            if (slot == null)
            {
                Logger.Debug("Command context parameter is not a slot");
                return;
            }

            var ctItem = commandContext.Parameter as CTItem;
            if (ctItem == null)
            {
                Logger.Debug("Command context parameter is not a CTItem");
                return;
            }

            // Only a parent that is an IDevice can launch the view. Otherwise the command ends
            // silently, with no log entry.
            IDevice drive = ctItem.Parent as IDevice;
            if (drive != null)
            {
                drive.LaunchView(ViewInfo);

                Logger.Info("Displaying dashboard for slot '{0}' on drive '{1}'", slot.Number, drive.DisplayName);

                // SelectSlotTab acts only if the dashboard is the active view by this point, so it
                // must follow LaunchView.
                SelectSlotTab(slot);
            }
        }
    }
}
