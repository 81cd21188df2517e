using System;
using System.ComponentModel;
using FenveZa.Devices;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using FenveZa.Setup.Parameters;

namespace FenveZa.Setup.Nameplate
{
    /// <summary>
    /// Lifecycle of the nameplate feature as reported by INameplateManager.State. Busy marks an
    /// operation in progress. Cancelled, NotSupported and ManualLoad are distinct end results of
    /// loading.
    /// </summary>
    public enum NameplateState
    {
        Unknown,
        Busy,
        AutoLoaded,
        NotSupported,
        ManualLoad,
        Cancelled,
        // The names the drive setup's nameplate manager (FenveZa.Setup.Workspaces.DriveSetup) uses: none read yet (it
        // uploads when the drive comes online), uploading, loaded by the drive, on file but to be loaded by hand, not
        // supported, and the feature switched off.
        NotPresent = Unknown,
        Uploading = Busy,
        Present = AutoLoaded,
        NotSupportedByDevice = ManualLoad,
        Unsupported = NotSupported,
        Disabled = 6,
    }

    /// <summary>
    /// Relationship between drive values and nameplate values. NoNameplate means there is nothing
    /// to compare, as opposed to Unknown, where comparison has not happened yet.
    /// </summary>
    public enum DriveSyncState
    {
        Unknown,
        NoNameplate,
        Sync,
        Mismatch,
        // The names the drive setup's nameplate manager (FenveZa.Setup.Workspaces.DriveSetup) uses.
        NotActive = Unknown,
        NotApplicable = NoNameplate,
        InSync = Sync,
        OutOfSync = Mismatch,
    }

    /// <summary>
    /// An interface for a class the encapsulates all interaction with the Nameplate
    /// feature for a give drive device
    /// </summary>
    public interface INameplateManager : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The current state of the nameplate feature
        /// </summary>
        NameplateState State { get; }

        /// <summary>
        /// The current state of synchronisation between drive and nameplate values
        /// </summary>
        DriveSyncState DriveSync { get; }

        /// <summary>
        /// The device being operated on
        /// </summary>
        IDevice Device { get; }

        /// <summary>
        /// The current contents of the nameplate (if any)
        /// </summary>
        IEncoderNameplate Nameplate { get; }

        /// <summary>
        /// Clear the locally stored nameplate contents
        /// </summary>
        void ClearNameplate();

        /// <summary>
        /// Allow (or disallow) the nameplate feature
        /// </summary>
        void EnableFeature(bool enable);

        /// <summary>
        /// Some nameplate values are read as strings; call this command to read them of the encoder
        /// </summary>
        bool ReadNameplateStringDetails(out string motorManufacturer, out string motorModelName, out string motorModelNumber,
                                        out string motorSerialNumber, out string motorBuildDate);

        /// <summary>
        /// Apply the nameplate values, regardless of whether any have been changed
        /// </summary>
        bool ApplyNameplateValues();

        /// <summary>
        /// Determines whether a parameter is read from the nameplate
        /// </summary>
        bool NameplateContainsParameter(IParameter parameter);

        /// <summary>
        /// Performs the initial setup required to track nameplate parameters as they are read in
        /// </summary>
        bool RegisterProvider(ITrackedParameterProvider provider);

        /// <summary>
        /// Reverses the actions of RegisterProvider
        /// </summary>
        bool UnRegisterProvider(ITrackedParameterProvider provider);
    }
}
