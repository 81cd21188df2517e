/*
 * Project command that opens a view for a node passed either as a ViewInfoContext or as a visual
 * structure that is also a view info. When a context holds a slot whose device is an option, the
 * launch goes through the option with its parent drive as target, and then the slot's dashboard
 * tab is selected. Other contexts use their own device's launch command. A visual structure goes
 * to the launch command of its nearest ancestor device. The icon is set once MEF imports are
 * satisfied.
 */
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.Dashboard;
using SR = FenveZa.Virgo.Project.BasicFeatures.Strings.SR;

namespace FenveZa.Virgo.Project.BasicFeatures.Commands
{
    [ExportCommand("Project")]
    public class OpenViewInProjectWorkspaceCommand : OpenSlotDashboardBaseCommand, IPartImportsSatisfiedNotification
    {
        public OpenViewInProjectWorkspaceCommand() : base(SR.OpenView, "OpenViewInProjectWorkspace", typeof(Command))
        {
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // && binds tighter than ||, so this reads: a ViewInfoContext, or something that is
            // both a VisualStructure and an IViewInfo.
            return commandContext.Parameter is ViewInfoContext || commandContext.Parameter is VisualStructure && commandContext.Parameter is IViewInfo;
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return true;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            var viewInfoContext = commandContext.Parameter as ViewInfoContext;
            if (viewInfoContext != null)
            {
                if (viewInfoContext.Data == null || viewInfoContext.ViewInfo == null)
                {
                    return;
                }

                var slot = viewInfoContext.Data as ISlot;
                if (slot != null)
                {
                    var option = slot.Device as IOption;
                    if (option != null)
                    {
                        // The new context keeps the requested view info but targets the option's
                        // parent drive, so the view opens for the drive.
                        var navCtx = new ViewInfoContext(viewInfoContext.ViewInfo, option.ParentDrive);
                        option.GetViewLaunchCommand()?.Execute(navCtx);

                        SelectSlotTab(slot);

                        return;
                    }
                }

                // This is reached for data that is not a slot, or for a slot whose device is not
                // an option. The original context is passed on unchanged.
                viewInfoContext.Device.GetViewLaunchCommand()?.Execute(viewInfoContext);
                return;
            }

            var visualStructure = commandContext.Parameter as VisualStructure;
            if (visualStructure == null)
            {
                Logger.Debug("Command context parameter is not a visual structure");
                return;
            }

            if (!(commandContext.Parameter is IViewInfo))
            {
                Logger.Debug("Command context parameter is not a view info");
                return;
            }

            IDevice device = visualStructure.FindAncestor<IDevice>();
            device?.GetViewLaunchCommand()?.Execute(commandContext.Parameter);
        }

        public void OnImportsSatisfied()
        {
            base.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images\\OpenFolder.png");
        }
    }
}
