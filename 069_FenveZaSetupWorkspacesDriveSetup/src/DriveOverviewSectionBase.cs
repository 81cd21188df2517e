using System.Windows.Input;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.DeviceSupport.Diagnostics;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools
{
    /// <summary>
    /// A base class for the drive overview sections.
    /// </summary>
    public abstract class DriveOverviewSectionBase : ToolSectionBase
    {
        /// <summary>
        /// Gets the drive health.
        /// </summary>
        /// <value>
        /// The drive health.
        /// </value>
        public DriveHealth DriveHealth { get; }

        /// <summary>
        /// Gets the open tool command.
        /// </summary>
        /// <value>
        /// The open tool command.
        /// </value>
        public ICommand OpenToolCommand { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveOverviewSectionBase"/> class.
        /// </summary>
        /// <param name="parentToolInfo">The parent tool information.</param>
        protected DriveOverviewSectionBase(IToolInfo parentToolInfo) : base(parentToolInfo)
        {
            // Created once here; views can bind to it for the section's lifetime.
            OpenToolCommand = new DelegateCommand(OnOpenTool);

            // DriveHealth stays null when there is no workspace drive or its health is not a
            // DriveHealth, so views must allow null.
            if (WorkspaceDrive?.DriveHealth is DriveHealth health)
            {
                DriveHealth = health;
            }
        }

        /// <summary>
        /// Called when [open tool].
        /// </summary>
        protected virtual void OnOpenTool()
        {
            // Precondition: the parent tool has a workspace drive.
            WorkspaceDrive.OpenTool(ParentToolInfo);
        }
    }
}
