using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils;
using FenveZa.Transfers;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity.Projects.Commands;

namespace FenveZa.Virgo.Project.Drives.Commands
{
    /// <summary>
    /// Advanced download command
    /// </summary>
    [ExportCommand]
    public sealed class AdvancedDownloadCommand : AdvancedTransferCommand
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedDownloadCommand" /> class.
        /// </summary>
        public AdvancedDownloadCommand()
            : base(SR.AdvancedDownloadCommand_Title, "AdvancedDownloadCommand", SR.AdvancedDownloadCommand_Tooltip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/AdvancedDownloadCommand.png");
        }
        #endregion Constructor

        #region Command Members

        /// <summary>
        /// Gets the sort index.
        /// </summary>
        /// <value>The sort index.</value>
        public override int SortIndex { get { return 200; } }

        #endregion
        /// <summary>
        /// Gets the transfer direction.
        /// </summary>
        /// <value>The transfer direction.</value>
        protected override TransferDirection TransferDirection
        {
            // Download and upload share one base command. Only this direction, the name and the
            // sort index differ, and the direction is handed to the transfer dialog.
            get { return TransferDirection.Download; }
        }
    }
}
