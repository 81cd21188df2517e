using System.ComponentModel;
using FenveZa.Virgo.ProjectActivity.Drives.Discovery;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Contexts
{
    /// <summary>
    /// Dialog context for listing drives found by discovery; the type parameter fixes which drive
    /// contract the dialog shows.
    /// </summary>
    public interface IImportDrivesDialogContext<TDiscoveredDrive> : IDialogContext, INotifyPropertyChanged where TDiscoveredDrive : IDiscoveredDrive
    {
        /// <summary>
        /// Gets or sets the collection of drives found as a result of discovery.
        /// </summary>
        TDiscoveredDrive[] DiscoveredDrives { get; set; }
    }
}
