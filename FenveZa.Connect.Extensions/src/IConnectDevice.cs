/*
 * Defines what an extension can do with a drive or option module. This covers reading and writing
 * parameters by menu and parameter numbers or by name, batch writes, and value requests completed
 * through RequestValuesComplete. It also covers parameter files, mode changes and resets, going
 * online or offline, copying between sources, and options in slots. Change notifications come as
 * events, and ConnectViewBase listens to OnlineStateChanged, SlotChanged and the Mode property
 * change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// A drive or option module as extensions see it: configuration, parameters and menus,
    /// values, parameter files, online/offline, copy between project and device, and slots.
    /// </summary>
    public interface IConnectDevice : IConnectElement, IDeviceConfiguration, IDeviceParameterAccessor, IMenuAccessor, INotifyPropertyChanged, IDisposable
    {
        IDevice UnderlyingDevice { get; }

        int SlotNumber { get; }

        /// <summary>
        /// Null for devices that have no connection settings.
        /// </summary>
        IConnectionSettings ConnectionSettings { get; }

        /// <summary>
        /// The slots, keyed by an int.
        /// </summary>
        IDictionary<int, IConnectDeviceSlot> Slots { get; }

        string Name { get; set; }

        IEnumerable<IMode> Modes { get; }

        IEnumerable<IRegion> Regions { get; }

        /// <summary>
        /// The drive an option sits in; null for a drive.
        /// </summary>
        IConnectDevice ParentDrive { get; }

        IDeviceConfiguration Configuration { get; }

        bool IsOnline { get; }

        ConnectionState ConnectionState { get; set; }

        bool IsActive { get; }

        bool IsTripped { get; }

        DriveStatus DriveStatus { get; }

        DriveAlarms DriveAlarms { get; }

        /// <summary>
        /// File access on the device; used when it is online.
        /// </summary>
        IFileTransfer Files { get; }

        /// <summary>
        /// Both overloads set the option in a slot, one by id and one by classifier, and return an
        /// IConnectDevice.
        /// </summary>
        IConnectDevice SetOption(int slot, int id);

        IConnectDevice SetOption(int slot, IClassifier optionClassifier);

        /// <summary>
        /// The option device in the given slot.
        /// </summary>
        IConnectDevice Option(int slotNumber);

        /// <summary>
        /// The two read and two write forms address a parameter either by menu and parameter
        /// numbers or by name.
        /// </summary>
        PValue ReadParameter(int menu, int parameter);

        PValue ReadParameter(string name);

        ValueStatus WriteParameter(int menu, int parameter, PValue value);

        ValueStatus WriteParameter(string name, PValue value);

        /// <summary>
        /// Writes several parameters at once and returns a ValueStatusList.
        /// </summary>
        ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues);

        /// <summary>
        /// The outcome of the request is also reported through RequestValuesComplete.
        /// </summary>
        bool RequestValues(IEnumerable<IParameter> parameters);

        string GetDirectoryPath(SpecialDirectory directory);

        bool SetMode(IEnum mode, IEnum region, DefaultScope scope);

        bool Reset();

        bool ResetOptions();

        ParameterFileStatus SaveParametersToFile(string fileName, bool includeOptions = true, bool differenceFromDefaultOnly = false);

        /// <summary>
        /// Marked obsolete. The overloads below return a LoadParametersFromFileResult and give an
        /// error message through out.
        /// </summary>
        [Obsolete]
        bool LoadParametersFromFile(string fileName, bool includeOptions = true);

        LoadParametersFromFileResult LoadParametersFromFile(string fileName, ParameterFileLoadOptions options, out string errorMessage);

        LoadParametersFromFileResult LoadParametersFromFile(IParameterFile parameterFile, ParameterFileLoadOptions options, out string errorMessage);

        bool UploadParametersFromDrive();

        bool DownloadParametersToDrive();

        /// <summary>
        /// onlineTransitionComplete is optional and defaults to null.
        /// </summary>
        bool GoOnline(OnlineMismatchAction action, bool blockingAndNoUi, Action onlineTransitionComplete = null);

        bool GoOffline(OfflineAction action);

        /// <summary>
        /// By default only parameters are copied, with no options.
        /// </summary>
        CopyResults Copy(CopySource source, CopySource dest, CopyItems whatToCopy = CopyItems.Parameters, IDictionary<string, object> options = null);

        event RequestValuesEvent RequestValuesComplete;

        event ConfigurationStateChanged ConfigurationStateChanged;

        event EventHandler OnlineStateChanged;

        event EventHandler ConnectionSettingsChanged;

        event EventHandler ConnectionStateChanged;

        event EventHandler ConfigurationChanged;

        /// <summary>
        /// The event args carry the slot number and the old and new device, as ConnectViewBase
        /// reads them.
        /// </summary>
        event EventHandler<SlotChangedEventArgs> SlotChanged;
    }
}
