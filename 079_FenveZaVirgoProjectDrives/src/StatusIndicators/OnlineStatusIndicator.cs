#region Using Directives

using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Common.Devices;
using FenveZa.Virgo.Project.Drives.Strings;

#endregion

namespace FenveZa.Virgo.Project.Drives.StatusIndicators
{
    /// <summary>
    /// Provides a toggle icon in Virgo's ribbon to represent a drive online or offline state
    /// </summary>
    public class OnlineStatusIndicator : ActivityShell.UI.VisualStructure.StatusIndicator
    {
        #region Constructor, Destructor

        /// <summary>
        /// Constructor: Creates the online status indicator object
        /// </summary>
        /// <param name="drive">The drive that this online status indicator relates to</param>
        public OnlineStatusIndicator(IDevice drive)
        {
            _drive = drive;
            // A null drive throws here. The drive's event holds a reference to this indicator for
            // the drive's lifetime.
            _drive.OnlineStateChanged += OnDrive_OnlineStateChanged;
            Icon = PackUriHelper.CreateAssemblyRelativeUri(@"\Images\Execute.png");
            Tooltip = SR.OnlineStatusTooltip;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Event handler for the drive's online state event
        /// </summary>
        /// <param name="sender">The drive that raised the event</param>
        /// <param name="state">The new state of the drive</param>
        private void OnDrive_OnlineStateChanged(object sender, FenveZa.Common.Devices.OnlineState state)
        {
            // Every state other than Online turns the icon off, not just Offline.
            State = state == OnlineState.Online;
        }

        #endregion

        #region Private attributes

        /// <summary>
        /// Held after construction, though only the constructor uses it.
        /// </summary>
        private IDevice _drive;

        #endregion
    }
}
