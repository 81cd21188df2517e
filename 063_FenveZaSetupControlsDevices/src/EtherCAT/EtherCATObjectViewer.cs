/*
 * Shows the EtherCAT object dictionary of the drive behind an option as a grouped, filterable
 * list, and keeps item values live while the drive is online. Setting EtherCATOption tears down
 * everything built for the earlier option: its subscriptions, parameters, view and data loop. It
 * then builds a CTEtherCATDeviceInfo from the parent drive, a CollectionViewSource over its
 * objects and a new DataLoopUser. Online-state changes start or stop the loop and register every
 * object by CANopen index and subindex. Loop updates write values into the items and schedule a
 * delayed view refresh, and a separate command merges the drive's menu objects into a chosen
 * dictionary XML file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.WPFUserControls;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Services.Devices.EtherCAT;
using NLog;
using WForms = System.Windows.Forms;
using Protocol = FenveZa.CommsServer.Protocol;

namespace FenveZa.Setup.Controls.Devices.EtherCAT
{
    /// <summary>
    /// Templated WPF control that also raises PropertyChanged for its plain CLR properties, so
    /// template bindings see state that is assigned from code.
    /// </summary>
    public class EtherCATObjectViewer : Control, INotifyPropertyChanged
    {
        /// <summary>
        /// Text the view filter matches against each item's SearchString; when it is null, every
        /// item whose ShowItem is true is shown.
        /// </summary>
        private string _filterText;
        private CollectionViewSource _viewSource;
        /// <summary>
        /// Created anew each time a view is built and used to delay view refreshes after value
        /// updates.
        /// </summary>
        private DeferredAction _deferredRefresh;
        private IParameter _etherCATStatusParameter;
        private IParameter _etherCatPdoAccessParameter;
        private IParameter _etherCatFsoeMsgsPerSecParameterParameter;
        private IParameter _controlWordOverrideEnableParameter;
        /// <summary>
        /// Index looked up by ControlWordObject; the other well-known objects below use inline
        /// index literals instead.
        /// </summary>
        private const int ControlWordIndex = 0x6040;
        /// <summary>
        /// Parent drive of the current option; the dictionary, drive events and data loop all work
        /// against it rather than the option itself.
        /// </summary>
        private IDevice _drive;
        private bool _canMergeDriveObjects;

        /// <summary>
        /// Main input of the control: each change runs the full teardown and rebuild in
        /// OnEtherCATOptionChanged.
        /// </summary>
        public static readonly DependencyProperty EtherCATOptionProperty = DependencyProperty.Register("EtherCATOption", typeof(IDevice), typeof(EtherCATObjectViewer), new PropertyMetadata(null, OnEtherCATOptionChanged));

        /// <summary>
        /// Filled from code when an option is set; it has no change callback, so setting it from
        /// outside does not rebuild the view.
        /// </summary>
        public static readonly DependencyProperty EtherCATInfoProperty = DependencyProperty.Register("EtherCATInfo", typeof(CTEtherCATDeviceInfo), typeof(EtherCATObjectViewer), new PropertyMetadata(null));

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        
        public CTEtherCATDeviceInfo EtherCATInfo
        {
            get { return (CTEtherCATDeviceInfo)GetValue(EtherCATInfoProperty); }
            set { SetValue(EtherCATInfoProperty, value); }
        }

        public IDevice Drive
        {
            get { return _drive; }
            private set
            {
                // Skips the notification when the same drive is set again, so rebuilding for an
                // unchanged option raises no change for Drive.
                if (Equals(value, _drive))
                {
                    return;
                }

                _drive = value;
                OnPropertyChanged();
            }
        }

        public bool CanMergeDriveObjects
        {
            get { return _canMergeDriveObjects; }
            private set
            {
                if (value == _canMergeDriveObjects)
                {
                    return;
                }

                _canMergeDriveObjects = value;
                OnPropertyChanged();
            }
        }

        public IDevice EtherCATOption
        {
            get { return (IDevice)GetValue(EtherCATOptionProperty); }
            set { SetValue(EtherCATOptionProperty, value); }
        }

        public IParameter EtherCATStatusParameter
        {
            get { return _etherCATStatusParameter; }
            private set
            {
                if (Equals(value, _etherCATStatusParameter))
                {
                    return;
                }

                _etherCATStatusParameter = value;
                OnPropertyChanged();
            }
        }

        public IParameter EtherCATPdoAccessParameter
        {
            get { return _etherCatPdoAccessParameter; }
            private set
            {
                if (Equals(value, _etherCatPdoAccessParameter))
                {
                    return;
                }

                _etherCatPdoAccessParameter = value;
                OnPropertyChanged();
            }
        }

        public IParameter EtherCatFsoeMsgsPerSecParameter
        {
            get { return _etherCatFsoeMsgsPerSecParameterParameter; }
            private set
            {
                if (Equals(value, _etherCatFsoeMsgsPerSecParameterParameter))
                {
                    return;
                }

                _etherCatFsoeMsgsPerSecParameterParameter = value;
                OnPropertyChanged();
            }
        }

        public IParameter ControlWordOverrideEnableParameter
        {
            get { return _controlWordOverrideEnableParameter; }
            private set
            {
                if (Equals(value, _controlWordOverrideEnableParameter))
                {
                    return;
                }

                _controlWordOverrideEnableParameter = value;
                OnPropertyChanged();
            }
        }

        public CollectionViewSource ViewSource
        {
            get { return _viewSource; }
            private set
            {
                if (Equals(value, _viewSource))
                {
                    return;
                }

                _viewSource = value;
                OnPropertyChanged();
            }
        }

        public string FilterText
        {
            get
            {
                return _filterText;
            }

            set
            {
                if (value == _filterText)
                {
                    return;
                }

                _filterText = value;
                // Re-runs the view's filter predicate so the new text applies at once, before
                // listeners are told of the change; with no view source there is nothing to filter.
                ViewSource?.View.Refresh();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Computed on each read, so it raises no change of its own; it is null when there is no
        /// view source or its Source is not a sequence of ObjectBase.
        /// </summary>
        public IEnumerable<ObjectViewer.ObjectBase> Collection
        {
            get { return ViewSource?.Source as IEnumerable<ObjectViewer.ObjectBase>; }
        }

        /// <summary>
        /// Linear search of the whole collection on each read; the first item with the index wins,
        /// so when one index has several subindices the earliest listed is returned.
        /// </summary>
        public ObjectViewer.ObjectBase ControlWordObject
        {
            get
            {
                var source = ViewSource?.Source as IEnumerable<ObjectViewer.ObjectBase>;
                return source?.FirstOrDefault(i => i.Index == ControlWordIndex);
            }
        }

        public ObjectViewer.ObjectBase StatusWordObject
        {
            get
            {
                var source = ViewSource?.Source as IEnumerable<ObjectViewer.ObjectBase>;
                return source?.FirstOrDefault(i => i.Index == 0x6041);
            }
        }

        public ObjectViewer.ObjectBase ErrorHistory1Object
        {
            get
            {
                var source = ViewSource?.Source as IEnumerable<ObjectViewer.ObjectBase>;
                // Matches on both index and subindex, unlike the other lookups, which take the
                // first entry under their index.
                return source?.FirstOrDefault(i => i.Index == 0x1003 && i.SubIndex == 1);
            }
        }

        public ObjectViewer.ObjectBase ErrorRegisterObject
        {
            get
            {
                var source = ViewSource?.Source as IEnumerable<ObjectViewer.ObjectBase>;
                return source?.FirstOrDefault(i => i.Index == 0x1001);
            }
        }

        public ObjectViewer.ObjectBase DisplayModesObject
        {
            get
            {
                var source = ViewSource?.Source as IEnumerable<ObjectViewer.ObjectBase>;
                return source?.FirstOrDefault(i => i.Index == 0x6061);
            }
        }

        /// <summary>
        /// Owned by this control: created per built view, stopped when the drive goes offline and
        /// disposed on teardown.
        /// </summary>
        private DataLoopUser Loop { get; set; }
        /// <summary>
        /// Set together with Protocol by GetProtocol from the option's connection settings; either
        /// can be null when the option provides none.
        /// </summary>
        private CommsAddress Address { get; set; }
        private Protocol Protocol { get; set; }



        public ICommand MergeDriveToDictionaryCommand { get; }

        public EtherCATObjectViewer()
        {
            MergeDriveToDictionaryCommand = new DelegateCommand(OnMergeDriveToDictionary);
        }

        /// <summary>
        /// Reads the chosen dictionary and lets the helper extend its object and data-type arrays
        /// with the drive's menu objects. Only when the helper succeeds is the result written back
        /// over the same file.
        /// </summary>
        private void OnMergeDriveToDictionary()
        {
            string filePath = PickObjectDictionaryFile();
            // A cancelled dialog returns null, and the existence check also covers a file removed
            // after it was selected.
            if (filePath == null || !File.Exists(filePath))
            {
                Logger.Info("No valid dictionary file selected.");
                return;
            }

            EtherCATDict dict = CTEtherCATDeviceInfo.LoadObjectDictionary(filePath);

            // The null-conditional covers both a load that returned null and a file that parsed
            // without a dictionary section.
            if ((dict?.Dictionary) == null)
            {
                ThemedMessageBox.Show("There was an error loading the selected EtherCAT Object Dictionary", "Load Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logger.Warn($"Failed to load EtherCAT object dictionary.");
                return;
            }

            DataTypeType[] dataTypes = dict.Dictionary.DataTypes;
            ObjectType[] objs = dict.Dictionary.Objects;

            // The helper may replace the arrays through ref, so they are copied to locals and
            // assigned back only on success; on failure the file is left untouched.
            bool okay = DriveMenuObjectDictionaryHelper.MergeDriveMenuObjectsAndTypes(Drive, ref objs, ref dataTypes);
            if (okay)
            {
                dict.Dictionary.Objects = objs;
                dict.Dictionary.DataTypes = dataTypes;
                CTEtherCATDeviceInfo.SaveObjectDictionary(dict, filePath);
                ThemedMessageBox.Show("Current drive merged into dictionary successfully", "Merge Complete", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                ThemedMessageBox.Show("There was an error merging the selected EtherCAT Object Dictionary", "Merge Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logger.Warn($"Failed to merge EtherCAT object dictionary.");
            }
        }

        /// <summary>
        /// Shared by every instance for the life of the process: starts at My Documents and then
        /// follows the folder of the last file chosen.
        /// </summary>
        private static string _lastPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        public static string PickObjectDictionaryFile()
        {
            using (WForms.OpenFileDialog dlg = new WForms.OpenFileDialog())
            {
                dlg.Title = "Select Object Dictionary XML file";
                dlg.Filter = "Object Dictionary XML files (*.xml)|*.xml|All files (*.*)|*.*";
                dlg.DefaultExt = "xml";
                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                dlg.InitialDirectory = _lastPath;
                // RestoreDirectory puts the process's current directory back after the dialog
                // closes; the next starting folder comes from _lastPath instead.
                dlg.RestoreDirectory = true;
                WForms.DialogResult result = dlg.ShowDialog();
                if (result == WForms.DialogResult.OK)
                {
                    _lastPath = Path.GetDirectoryName(dlg.FileName);
                    return dlg.FileName;
                }
                return null;
            }
        }

        /// <summary>
        /// Dependency-property callbacks are static, so this forwards the old and new values to the
        /// instance.
        /// </summary>
        private static void OnEtherCATOptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EtherCATObjectViewer obj)
            {
                obj.OnEtherCATOptionChanged(e.OldValue as IDevice, e.NewValue as IDevice);
            }
        }

        /// <summary>
        /// Tears down everything tied to the old option, then builds for the new one. Passing the
        /// same option as both arguments rebuilds in place, which OnDrivePropertyChanged relies on.
        /// </summary>
        private void OnEtherCATOptionChanged(IDevice oldOption, IDevice newOption)
        {
            if (oldOption != null)
            {
                // Runs the offline path first, so monitoring is switched off and the loop stopped
                // while the parameters and loop are still set. Clearing them first would leave
                // monitoring registered on the old parameters.
                OnDeviceOnlineStateChanged(oldOption, OnlineState.Offline);

                EtherCATStatusParameter = null;
                EtherCATPdoAccessParameter = null;
                EtherCatFsoeMsgsPerSecParameter = null;
                ControlWordOverrideEnableParameter = null;
                ViewSource = null;

                if (oldOption is IOption oldOptionIOption)
                {
                    // The drive subscriptions below go to Drive, which is only ever set from an
                    // IOption's ParentDrive, so unsubscribing through the same route matches them.
                    oldOptionIOption.ParentDrive.OnlineStateChanged -= OnDeviceOnlineStateChanged;
                    oldOptionIOption.ParentDrive.PropertyChanged -= OnDrivePropertyChanged;
                }

                //unsubscribe from events on DataLoopUser
                if (Loop != null)
                {
                    Loop.ParameterValueUpdated -= OnLoopOnParameterValueUpdated;
                    Loop.Dispose();
                    Loop = null;
                }

                Drive = null;
            }

            if (newOption != null)
            {
                // Only an IOption yields a parent drive and the option's own counters; for any
                // other device Drive stays null and nothing further is built.
                if (newOption is IOption newOptionIOption)
                {
                    Drive = newOptionIOption.ParentDrive;
                    EtherCATStatusParameter = newOptionIOption.Parameter("EthercatRunIndicator");
                    EtherCATPdoAccessParameter = newOptionIOption.Parameter("PdoAccessesPerSecond");
                    EtherCatFsoeMsgsPerSecParameter = newOptionIOption.Parameter("FsoeMsgsPerSecond");
                }

                if (Drive != null)
                {
                    //subscribe to updates if the device is in another mode
                    Drive.PropertyChanged += OnDrivePropertyChanged;
                    // This parameter comes from the drive, not the option, unlike the three
                    // counters above.
                    ControlWordOverrideEnableParameter = Drive.Parameter("ControlOverrideEnable");
                    EtherCATInfo = new CTEtherCATDeviceInfo(Drive);

                    // When the EtherCAT info is not valid, the parameters and the Mode
                    // subscription stay wired, but no view, loop or online-state subscription is
                    // created.
                    if (EtherCATInfo.IsValid)
                    {
                        ViewSource = new CollectionViewSource
                        {
                            Source = ObjectViewer.ObjectBase.BuildCollection(EtherCATInfo)
                        };
                        // Grouping by Index gathers all subindices of one object under a single
                        // header.
                        ViewSource.GroupDescriptions.Add(new PropertyGroupDescription("Index"));
                        // An item passes when ShowItem is true and, if filter text is set, its
                        // SearchString contains the text ignoring case; for example, "Ctrl" is
                        // lowered to "ctrl" and matches "Control Word Ctrl".
                        ViewSource.Filter += (sender, args) =>
                        {
                            var item = args.Item as ObjectViewer.ObjectBase;
                            if (item != null)
                            {
                                if (FilterText != null)
                                {
                                    args.Accepted = item.ShowItem && item.SearchString.ToLower().Contains(FilterText.ToLower());
                                }
                                else
                                {
                                    args.Accepted = item.ShowItem;
                                }
                                
                            }
                        };
                        // The computed properties read ViewSource, so they are announced by hand
                        // now that it holds a new collection.
                        OnPropertyChanged(nameof(Collection));
                        OnPropertyChanged(nameof(ControlWordObject));
                        OnPropertyChanged(nameof(StatusWordObject));
                        OnPropertyChanged(nameof(ErrorHistory1Object));
                        OnPropertyChanged(nameof(ErrorRegisterObject));
                        OnPropertyChanged(nameof(DisplayModesObject));

                        // Created after the view exists, so a refresh scheduled by a value update
                        // has a view to refresh.
                        _deferredRefresh = DeferredAction.Create(RefreshAndRestartLoop);
                        (Protocol, Address) = GetProtocol(newOption);

                        //initialise DataLoopUser
                        Loop = new DataLoopUser();
                        Loop.ParameterValueUpdated += OnLoopOnParameterValueUpdated;

                        //see here to understand how the loop user works with device online states
                        Drive.OnlineStateChanged += OnDeviceOnlineStateChanged;
                        // Applies the current state at once, so a drive that is already online
                        // starts the loop and registers its objects without waiting for the next
                        // change event.
                        OnDeviceOnlineStateChanged(Drive, Drive.OnlineState);
                        CheckCanMerge();
                    }
                }
            }
        }

        private void CheckCanMerge()
        {
            // Reads the keyboard at the moment of the rebuild: holding Ctrl while the option is
            // set, or while the drive changes mode, enables merging; it is not checked again
            // afterwards.
            CanMergeDriveObjects = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
        }

        private void OnDrivePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //refresh when we re-enter setup
            if (e.PropertyName == nameof(IDevice.Mode))
            {
                // Any change of the drive's Mode rebuilds the view for the same option, reloading
                // the dictionary and creating a new loop.
                OnEtherCATOptionChanged(EtherCATOption, EtherCATOption);
            }
        }

        /// <summary>
        /// Also used during teardown, where it is called with Offline for the old option.
        /// Monitoring of the four parameters follows the online state, with this control as the
        /// monitoring owner.
        /// </summary>
        private void OnDeviceOnlineStateChanged(object sender, OnlineState state)
        {
            bool monitoring = state == OnlineState.Online;
            EtherCATStatusParameter?.SetMonitoring(this, monitoring);
            EtherCATPdoAccessParameter?.SetMonitoring(this, monitoring);
            EtherCatFsoeMsgsPerSecParameter?.SetMonitoring(this, monitoring);
            ControlWordOverrideEnableParameter?.SetMonitoring(this, monitoring);

            switch (state)
            {
                case OnlineState.Offline:
                    if (Loop != null)
                    {
                        Loop.Stop();
                    }
                    else
                    {
                        Logger.Warn("GUARDED NULLREF - Loop was null (EtherCATObjectViewer.OnDeviceOnlineStateChanged)");
                    }

                    if (Collection != null)
                    {
                        foreach (var viewObject in Collection)
                        {
                            // Objects already found absent keep DoesNotExist across a disconnect;
                            // the others drop to Unknown because their last value is no longer
                            // current.
                            if (viewObject.Status != ObjectViewer.ItemStatus.DoesNotExist)
                            {
                                viewObject.Status = ObjectViewer.ItemStatus.Unknown;
                            }
                        }
                    }

                    break;
                case OnlineState.Online:
                    //on connect, start the user
                    if (Collection != null)
                    {
                        // Go must succeed before anything is added. Each object then gets a
                        // CANopen-addressed id built from its own index and subindex, and update
                        // events are matched against the id stored on the item.
                        T_STATUS status = Loop.Go(Protocol);
                        if (status == T_STATUS.CS_OK)
                        {
                            foreach (var viewObject in Collection)
                            {
                                viewObject.ParameterId = new ParameterID(0, 0, T_PARAMETER_ADDRESSING_SCHEME.PAR_ADDR_CANOPEN)
                                {
                                    Index = (int)viewObject.Index,
                                    SubIndex = (int)viewObject.SubIndex
                                };
                                Loop.AddParameter(Address, viewObject.ParameterId);
                            }
                        }
                        else
                        {
                            Logger.Error("Failed to take loop user online");
                            // When the loop cannot start, every item is marked Error, whatever its
                            // earlier status.
                            foreach (var viewObject in Collection)
                            {
                                viewObject.Status = ObjectViewer.ItemStatus.Error;
                            }
                        }
                    }
                    break;
            }

            
        }

        private void OnLoopOnParameterValueUpdated(object sender, ParameterUpdatedEventArgs e)
        {
            // Finds the item by ParameterId with a linear search on each update; updates for ids
            // not in the collection are ignored.
            var item = Collection?.FirstOrDefault(i => i.ParameterId.Equals(e.Parameter.ParameterID));
            if (item != null)
            {
                item.StatusText = e.Status.ToString();
                item.Status = GetStatus(e);
                bool needsRefresh;
                // SetValue reports whether the value changed and, separately, whether the view
                // needs refreshing. Only then is a refresh scheduled 200 ms ahead, instead of
                // refreshing the view on every update.
                bool changed = item.SetValue(e.Parameter, out needsRefresh);
                if (changed)
                {
                    //If we update a parameter, defer a refresh
                    if (needsRefresh)
                    {
                        _deferredRefresh.Defer(TimeSpan.FromMilliseconds(200));
                    }
                }
            }
        }

        private void RefreshAndRestartLoop()
        {
            // The deferred call can fire after the option was cleared, or after a rebuild left no
            // view source; it then does nothing.
            if (EtherCATOption == null) return;

            // Re-runs the filter and grouping over the updated item values; the data loop itself
            // is not touched here.
            ViewSource?.View.Refresh();
        }

        /// <summary>
        /// A successful read maps to Ok whatever its status code; otherwise not-supported maps to
        /// DoesNotExist, a comms error maps to Timeout, and any other status maps to Error.
        /// </summary>
        private static ObjectViewer.ItemStatus GetStatus(ParameterUpdatedEventArgs e)
        {
            if (e.Ok)
            {
                return ObjectViewer.ItemStatus.Ok;
            }

            switch (e.Status)
            {
                case T_PARAMETER_ACCESS_STATUS.PA_NOT_SUPPORTED:
                    return ObjectViewer.ItemStatus.DoesNotExist;
                case T_PARAMETER_ACCESS_STATUS.PA_COMMS_ERROR:
                    return ObjectViewer.ItemStatus.Timeout;
                default:
                    return ObjectViewer.ItemStatus.Error;
            }
        }

        /// <summary>
        /// Chooses the transport from the kind of address in the device's connection settings,
        /// trying IP, RTU, Bluetooth, then TwinCAT ADS in that order.
        /// </summary>
        private static (Protocol, CommsAddress) GetProtocol(IDevice device)
        {
            if (device is IConnectionSettingsProvider connectionSettingsProvider)
            {
                // ReSharper disable once InlineTemporaryVariable
                Protocol protocol = null;
                if (connectionSettingsProvider.Settings.Address.IsIPAddress)
                {
                    protocol = Protocol.EthernetProtocol();
                }
                else if (connectionSettingsProvider.Settings.Address.IsRTUAddress)
                {
                    // The RTU protocol also needs the configured COM port and the baud-rate enum
                    // value cast to the comms server's own enum.
                    protocol = Protocol.RTUProtocol(connectionSettingsProvider.Settings.ComPort,
                        (BaudRate.T_BAUD_RATE)connectionSettingsProvider.Settings.BaudRateEnumValue);
                }
                else if (connectionSettingsProvider.Settings.Address.IsBluetoothAddress)
                {
                    protocol = Protocol.BluetoothLEProtocol();
                }
                else if (connectionSettingsProvider.Settings.Address.IsTwinCATADSAddress)
                {
                    // Identified by a fixed GUID passed to the comms server.
                    protocol = Protocol.CustomProtocol(new Guid("CBBB9375-5EB4-4E58-8AA7-C3017181D498"));
                }
                // The address is returned even when no kind matched, which leaves the protocol
                // null.
                CommsAddress address = connectionSettingsProvider.Settings.Address;
                return (protocol, address);
            }
            // Returns (null, null) for devices that expose no connection settings.
            return default;
        }

        static EtherCATObjectViewer()
        {
            // Points the default style key at this type, so WPF takes the control's template from
            // the theme style keyed by EtherCATObjectViewer.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EtherCATObjectViewer), new FrameworkPropertyMetadata(typeof(EtherCATObjectViewer)));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this with no
        /// argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Assigns and raises PropertyChanged only when the value differs by the default equality
        /// comparer, returning true when it did.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
