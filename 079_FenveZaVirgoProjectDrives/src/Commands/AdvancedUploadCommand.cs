using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils;
using FenveZa.Transfers;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity.Projects.Commands;

namespace FenveZa.Virgo.Project.Drives.Commands
{
    /// <summary>
    /// Advanced upload command
    /// </summary>
    [ExportCommand]
    public sealed class AdvancedUploadCommand : AdvancedTransferCommand
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedUploadCommand" /> class.
        /// </summary>
        public AdvancedUploadCommand()
            : base(SR.AdvancedUploadCommand_Title, "AdvancedUploadCommand", SR.AdvancedUploadCommand_Tooltip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/AdvancedUploadCommand.png");
        }
        #endregion Constructor

        #region Command Members

        /// <summary>
        /// Gets the sort index.
        /// </summary>
        /// <value>The sort index.</value>
        public override int SortIndex { get { return 100; } }

        #endregion Command Members

        /// <summary>
        /// Gets the transfer direction.
        /// </summary>
        /// <value>The transfer direction.</value>
        protected override TransferDirection TransferDirection
        {
            // Selects the upload side of the shared transfer dialog opened by the base command.
            get { return TransferDirection.Upload; }
        }
    }
}
