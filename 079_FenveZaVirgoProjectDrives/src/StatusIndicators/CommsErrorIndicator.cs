#region Using Directives

using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Common.Devices;
using FenveZa.Virgo.Project.Drives.Strings;

#endregion

namespace FenveZa.Virgo.Project.Drives.StatusIndicators
{
    /// <summary>
    /// Provides a status indicator icon to show in Virgo when a drive has communications error
    /// </summary>
    internal sealed class CommsErrorIndicator : ActivityShell.UI.VisualStructure.StatusIndicator
    {
        #region Constructor, Destructor

        /// <summary>
        /// Constructor: Creates the communications error status indicator object
        /// </summary>
        /// <param name="drive">The drive that this communications error status indicator relates to</param>
        public CommsErrorIndicator(IDevice drive)
        {
            _drive = drive;
            _drive.ConfigurationStateChanged += OnDriveConfigurationStateChanged;
            Icon = PackUriHelper.CreateAssemblyRelativeUri(@"\Images\commslost_24x24.png");
            Tooltip = SR.CommsErrorStatusTooltip;
        }

        #endregion

        #region Private methods
        
        /// <summary>
        /// Event handler for the configuration state changed
        /// </summary>
        /// <param name="state">New configuration state</param>
        private void OnDriveConfigurationStateChanged(ConfigurationState state)
        {
            // Lit only when configuration failed while the drive is online. Online state is read
            // only here, so a later online change alone does not update the icon.
            State = state == ConfigurationState.Error && _drive.OnlineState == OnlineState.Online;
        }

        #endregion

        #region Private attributes

        /// <summary>
        /// Kept so the handler can read the drive's online state.
        /// </summary>
        private IDevice _drive;

        #endregion
    }
}
