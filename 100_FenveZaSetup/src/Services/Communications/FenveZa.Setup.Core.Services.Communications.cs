using System;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Parameters;
using ParameterNumber = FenveZa.Setup.Parameters.ParameterNumber;

namespace FenveZa.Setup.Services.Communications
{
    /// <summary>
    /// DisconnectedDueToFailure separates a lost link from a deliberate Disconnected, which lets a
    /// connection finder seek a replacement.
    /// </summary>
    public enum ConnectionState
    {
        Connected,
        Disconnected,
        DisconnectedDueToFailure,
    }

    /// <summary>
    /// A low-level interface that allows application messages to be sent to or from an IDevice via an
    /// IConnection.
    /// </summary>
    public interface IAppCommsOperations
    {
        /// <summary>
        /// File operations on the device. Each returns a bool that reports whether the request
        /// succeeded.
        /// </summary>
        bool DeleteFile(IDevice device, string file);
        bool FileExists(IDevice device, string file);
        bool IsFileWriteOnly(IDevice device, string file);
        /// <summary>
        /// Asynchronous. OnComplete reports success once the transfer ends. The immediate bool only
        /// reflects whether the request was accepted.
        /// </summary>
        bool ReadFile(IDevice device, string sourceFile, string destinationFile, FileReadWriteOptions options, Action<bool> OnComplete);
        /// <summary>
        /// OnComplete receives the success flag together with the bytes read.
        /// </summary>
        bool ReadFileBytes(IDevice device, string sourceFile, FileReadWriteOptions options, Action<bool, byte[]> OnComplete);

        /// <summary>
        /// Writes a file to the device
        /// </summary>
        bool WriteFile(IDevice device, string sourceFile, string destinationFile, FileReadWriteOptions options, 
                       Action<bool> OnComplete);

        /// <summary>
        /// Writes a file to the device
        /// </summary>
        bool WriteFileBytes(IDevice device, byte[] sourceBuffer, int numberOfBytes, string destinationFile, FileReadWriteOptions options,
                            Action<bool> OnComplete);

        /// <summary>
        /// Asks the drive to reset
        /// </summary>
        /// <param name="silent">If true, no Cancel option in the UI</param>
        bool ResetDrive(IDevice device, bool silent = true);

        /// <summary>
        /// Asks the drive to save its parameters
        /// </summary>
        /// <param name="silent">If true, no Cancel option in the UI</param>
        bool Save(IDevice device, bool silent = true);

        /// <summary>
        /// Call to trigger the process of letting the user select the communications link to use, then
        /// checks the device has been connected ok
        /// </summary>
        bool SetDriveOnline(IDevice device, Action<bool> onComplete = null);

        /// <summary>
        /// Disconnects from the device
        /// </summary>
        bool SetDriveOffline(IDevice device);

        /// <summary>
        /// Updates the connection ID of the specified offline device, using the one in the corresponding online device
        /// </summary>
        bool CopyOnlineChangesToOffline(IDevice device);

        /// <summary>
        /// Gets the offline device associated with the specified online device
        /// </summary>
        IDevice GetOfflineDevice(IDevice device);

        /// <summary>
        /// Prompts the user for the connection settings - i.e. the address
        /// </summary>
        bool PromptConnectionAddressChange(IDevice device);

        /// <summary>
        /// Uploads an online device to an IParameterFile
        /// </summary>
        bool UploadOnlineDeviceToFile(IDevice device, Action<IParameterFile> onComplete = null);

        /// <summary>
        /// Updates the specified device with online values from the drive
        /// </summary>
        bool UploadOnlineParameters(IDevice device, Action<bool> onComplete = null);

        /// <summary>
        /// Updates the online drive with the offline settings, saves and resets
        /// </summary>
        bool DownloadOfflineParameters(IDevice device, Action<bool> onComplete = null);
    }

    /// <summary>
    /// A proxy representing generic capabilities of drives and other devices
    /// </summary>
    public interface ICommsDriveProxy
    {
        /// <summary>
        /// Writes the value of a parameter to the drive
        /// </summary>
        /// <returns>True if the operation succeeded</returns>
        bool WriteParameter(ParameterNumberAndValue value);

        /// <summary>
        /// Reads the value of the specified parameter
        /// </summary>
        /// <param name="parameterId">The id of the parameter to read</param>
        ParameterNumberAndValue ReadParameter(ParameterNumber parameterId);

        /// <summary>
        /// Convenience overload of the ParameterNumber version, taking the slot, menu and parameter
        /// triple directly.
        /// </summary>
        ParameterNumberAndValue ReadParameter(int slot, int menu, int parameter);

        /// <summary>
        /// Reads the values of the specified collection of parameters in a single transaction
        /// </summary>
        /// <param name="parameterIDs">A list of </param>
        System.Collections.Generic.List<ParameterNumberAndValue> ReadParameterList(System.Collections.Generic.List<ParameterNumber> parameterIDs);

        /// <summary>
        /// Writes the values of a collection of parameters in a single transaction
        /// </summary>
        System.Collections.Generic.List<bool> WriteParameterList(System.Collections.Generic.List<ParameterNumberAndValue> parameterValues);

        /// <summary>
        /// Evaluates the per-item results of a list read and reports whether every entry succeeded.
        /// </summary>
        bool AllOk(System.Collections.Generic.List<ParameterNumberAndValue> valuesAndStatus);
        /// <summary>
        /// Writes raw bytes to a path on the device and returns success.
        /// </summary>
        bool WriteFile(string destinationPath, byte[] contents);
        /// <summary>
        /// Registers the single client that receives ConnectionState changes from this proxy.
        /// </summary>
        void SetNotifyConnectionClient(INotifyConnectionState notifyConnectionState);

        /// <summary>
        /// Adds a parameter to the polling loop
        /// </summary>
        bool AddParameterToLoop(INotifyParameterValueAndStatus client, object tag, ParameterNumber parameter);

        /// <summary>
        /// Removes every parameter added through AddParameterToLoop. The clients and tags
        /// registered with them stop receiving notifications.
        /// </summary>
        void ClearLoop();

        /// <summary>
        /// Connects to the device. Only used when operating as part of a polling loop
        /// </summary>
        bool Connect();

        /// <summary>
        /// Disconnects to the device. Only used when operating as part of a polling loop
        /// </summary>
        bool Disconnect();
    }

    /// <summary>
    /// An interface for an object that allows IDeivce instances to query when they are disconnected
    /// due to a failure, and to seek a new connection
    /// </summary>
    public interface IDeviceConnectionFinder : System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The connection that was in use by the device before we started the connection-seek process
        /// </summary>
        IConnection ActiveConnection { get; }

        /// <summary>
        /// The device whose connection is being recovered.
        /// </summary>
        IDevice Device { get; }

        /// <summary>
        /// True while SeekConnection is running.
        /// </summary>
        bool IsSeeking { get; }

        /// <summary>
        /// Seek to find the new connection
        /// </summary>
        System.Threading.Tasks.Task SeekConnection();

        /// <summary>
        /// Returns true if the connection was always ok, or the drive has been reconnected to its
        /// original connection.
        /// </summary>
        bool IsConnectionOk();

        /// <summary>
        /// Raised to request a connection check.
        /// </summary>
        event EventHandler CheckConnection;
    }

    /// <summary>
    /// A factory for IDeviceConnectionFinder instances
    /// </summary>
    public interface IDeviceConnectionFinderFactory
    {
        /// <summary>
        /// Creates one finder per device. The finder is IDisposable, so the caller owns and
        /// disposes it.
        /// </summary>
        IDeviceConnectionFinder CreateDeviceConnectionFinder(IDevice device);
    }

    /// <summary>
    /// Receives ConnectionState changes, with the proxy that raised them so one client can serve
    /// several proxies.
    /// </summary>
    public interface INotifyConnectionState
    {
        /// <summary>
        /// The proxy argument identifies which drive changed state.
        /// </summary>
        void NotifyConnectionState(ICommsDriveProxy proxy, ConnectionState state);
    }

    /// <summary>
    /// An interface for a class that needs to be notified when a parameter changes value
    /// </summary>
    public interface INotifyParameterValueAndStatus
    {
        /// <summary>
        /// Called when the device is no longer able to contact the drive.
        /// </summary>
        void NotifyDisconnected(ICommsDriveProxy proxy, Object tag);

        /// <summary>
        /// Called in response to the parameter change
        /// </summary>
        void NotifyParameterValueAndStatus(ICommsDriveProxy proxy, Object tag, ParameterNumberAndValue value);
    }
}
