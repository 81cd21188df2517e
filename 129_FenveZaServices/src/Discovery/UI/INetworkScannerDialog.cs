using System;
using FenveZa.Connection;
using FenveZa.Comms.Discovery;
using FenveZa.Core;
using System.Collections.Generic;

namespace FenveZa.Services.Discovery.UI
{
    /// <summary>
    /// Only works in flask at the moment,
    /// </summary>
    public interface INetworkScannerDialog : IDisposable
    {
        /// <summary>
        /// Shows the dialog 
        /// </summary>
        /// <returns><c>true</c> if dialog successfully opened, otherwise <c>false</c></returns>
        bool ShowDialog(); 

        /// <summary>
        /// Gets or sets the title of the NetworkScanner
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets the instance of the Device Discovery Service
        /// </summary>
        IDeviceDiscovery DiscoveryService { get; }

        /// <summary>
        /// Gets or sets whether the NetworkScanner will start the discovery process 
        /// when the dialog opens
        /// </summary>
        bool AutoStart { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="NetworkScannerAutoCloseMode"/> to use
        /// </summary>
        NetworkScannerAutoCloseMode AutoClose { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="NetworkScannerUiMode"/> to open the dialog in
        /// </summary>
        NetworkScannerUiMode UiMode { get; set; }

        /// <summary>
        /// Gets or sets the settings used in the discovery process
        /// </summary>
        DiscoverySettings DiscoverySettings { get; set; }

        /// <summary>
        /// Gets or sets whether the user is allowed to change the <see cref="DiscoverySettings"/>
        /// </summary>
        bool AllowSettingsToBeChanged { get; set; }

        /// <summary>
        /// Gets or sets whether the user is allowed to select <see cref="IDiscoveredAndMonitoredDrive"/> devices
        /// </summary>
        bool AllowSelectionOfDevices { get; set; }


        /// <summary>
        /// Gets whether dialog will only show newly discovered <see cref="IDiscoveredAndMonitoredDrive"/>s after discovery completes
        /// </summary>
        bool OnlyShowDevicesAtEndOfDiscovery { get; set; }

        /// <summary>
        /// Gets or sets whether the user is allowed to accept new <see cref="IDiscoveredAndMonitoredDrive"/>s
        /// before discovery is complete:
        /// If <c>True</c>, the user can click ok at any time and the selected devices will be added
        /// otherwise, the ok button will be disabled until the discovery ends
        /// </summary>
        bool AllowAcceptBeforeDiscoveryEnds { get; set; }

        /// <summary>
        /// Gets whether the dialog will ignore <see cref="IDiscoveredAndMonitoredDrive"/>s that are <see cref="IDiscoveredAndMonitoredDrive.IsUnreachable"/>
        /// </summary>
        bool IgnoreUnreachableDevices { get; set; }

        /// <summary>
        /// Gets or sets whether the Discovery Service will filter out / not show 
        /// any <see cref="IDiscoveredAndMonitoredDrive"/>s that match any <see cref="IDiscoveredAndMonitoredDrive"/> entries 
        /// that have already been discovered
        /// </summary>
        bool RemoveDuplicates { get; set; }

        /// <summary>
        /// Gets or sets whether the dialog will show the details of <see cref="IDiscoveredAndMonitoredDrive"/>s
        /// that have been ignored, i.e. <see cref="IDiscoveredAndMonitoredDrive.IsUnreachable"/> or <see cref="INetworkScannerDialog.IgnoreAddresses"/>
        /// </summary>
        bool ShowIgnoredAddresses { get; set; }

        /// <summary>
        /// Gets or sets whether the details section will be shown
        /// </summary>
        bool ShowDetailsSection { get; set; }


        /// <summary>
        /// Gets or sets the text to display on the the OK button
        /// </summary>
        string OkButtonText { get; set; }

        /// <summary>
        /// Gets the list of discovered <see cref="IDiscoveredAndMonitoredDrive"/>s, if applicable
        /// </summary>
        IList<IDiscoveredAndMonitoredDrive> DiscoveredDrives { get; }

        /// <summary>
        /// Gets or sets the list of <see cref="CommsAddress"/>es to ignore in the dialog
        /// </summary>
        IList<CommsAddress> IgnoreAddresses { get; set; }

    }

    /// <summary>
    /// Whether the dialog closes by itself when discovery ends, depending on the outcome.
    /// </summary>
    public enum NetworkScannerAutoCloseMode
    {
        NoClose,
        CloseOnSuccess,
        CloseOnSuccessAndWarnings
    }

    /// <summary>
    /// How much detail the dialog shows when it opens.
    /// </summary>
    public enum NetworkScannerUiMode
    {
        Minimal,
        Normal,
        Detailed
    }
}
