using System.ComponentModel.Composition;
using FenveZa.Services.UI.Views;
using FenveZa.Setup.Controls.Devices.DestinationConflicts.ViewInfo;

namespace FenveZa.Setup.Controls.Devices.DestinationConflicts.ViewModels
{
    /// <summary>
    /// The project view of a drive's destination conflicts: its template shows the destination conflicts screen on the
    /// view's drive.
    /// </summary>
    [ExportDriveView(DestinationConflictsViewInfo.Id)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DestinationConflictsDriveViewModel : DriveViewModelBase
    {
    }
}
