/*
 * Wraps a database device object held in _dbDevice and exposes it through the device, slot,
 * parameter, menu, property and transfer interfaces. Most members forward to that object and
 * return an empty string, null, zero, Disconnected or Error when no device is attached. A device
 * is attached by the three-argument constructor, by Initialise or by OpenValueProvider. Each of
 * these hooks the device's change events and makes this object the device's Owner. Slot wrappers
 * in _slots are rebuilt from the device's slots by RequerySlots when a device is set and whenever
 * configuration reaches Complete. Default and SetMode capture ride-through parameter values first
 * and write them back once the change succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Common.Weak;
using FenveZa.Connection;
using FenveZa.Core.Data;
using FenveZa.DeviceSupport;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.PropertyCollection;
using FenveZa.Setup.Telemetry;
using FenveZa.Slots;
using FenveZa.Transfers;
using NLog;
using IDevice = FenveZa.Devices.IDevice;

namespace FenveZa.Services.Database.MarvinDeviceData
{
	/// <summary>
	/// Subclasses supply the ride-through macro names, the display name with address, and transfer
	/// jobs; the rest of the behaviour lives here.
	/// </summary>
	internal abstract class Device : CTItem, IDevice, ISlotAccessor, IPropertyAccessor, IParameters, IMenuAccessor, IParameterBlockValues, IPropertyCollection, IConnectionSettingsProvider, ITransferableItem
	{
	    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Every public event except RequestValuesComplete keeps its subscribers here under a
		/// string key, and the key passed to HandleEvent must match the one used in add/remove,
		/// such as "OnlineStateChanged".
		/// </summary>
		private readonly WeakEventManager WeakEventManager = new WeakEventManager();
		/// <summary>
		/// Filled lazily by GetDeviceProvider and cleared by Dispose.
		/// </summary>
		private FenveZa.DeviceSupport.Devices.DeviceProvider _deviceProvider;
		protected IDevice _dbDevice;
		/// <summary>
		/// Slot wrappers keyed by slot number; RequerySlots fills this only for Drive instances, so
		/// for other devices Slots is empty.
		/// </summary>
		protected readonly Dictionary<int, FenveZa.Services.Database.MarvinDeviceData.SlotObject> _slots = new Dictionary<int, FenveZa.Services.Database.MarvinDeviceData.SlotObject>();
		/// <summary>
		/// A local name-to-item store, separate from the device's own Properties; RemoveProperty
		/// treats the name "*" as "clear everything".
		/// </summary>
		protected Dictionary<string, PropertyItem> _propertyCollection;


        /// <summary>
        /// Names looked up with Parameter(string) when ride-through values are captured; any name
        /// that resolves to no parameter is skipped.
        /// </summary>
        protected abstract string[] DefaultRideThroughMacros { get; }

        public abstract string DisplayNameWithAddress { get; }

        public abstract ITransferJob GetTransferJob(TransferDirection direction);

		/// <summary>
		/// Optional map from slot number to the guid given to a newly created Option in that slot;
		/// RequerySlots applies it only when a slot is first added, not when a known slot's device
		/// changes.
		/// </summary>
		protected Dictionary<int, Guid> OptionGuidOverrides { get; set; }



		/// <summary>
		/// Leaves _dbDevice null and IsInitialised false; Initialise or OpenValueProvider must
		/// attach a device later.
		/// </summary>
		protected Device()
		{
			this.Settings = new ConnectionSettings();
			this._propertyCollection = new Dictionary<string, PropertyItem>();
		}

		/// <summary>
		/// Unlike SetDevice, this does not call RequerySlots, so _slots stays empty until the
		/// configuration state reaches Complete.
		/// </summary>
		protected Device(IDevice device, IDevice parent, int slotNumber)
			: this()
		{
			_dbDevice = device;
			// Owner is set before the handlers are hooked, so events raised by the device already
			// see this object as its owner.
			_dbDevice.Owner = this;
			this.AddDeviceChangedHandlers();
			this.IsInitialised = true;
			// An option takes a copy of its parent's ConnectionSettings. The copy's address is then
			// replaced with one built from the parent address and the slot number, so the parent's
			// own Address is left as it is.
			if (parent != null && device.Classifier.DeviceType == DeviceType.Option)
			{
				if (parent is IConnectionSettingsProvider connection)
				{
					this.Settings = new ConnectionSettings(connection.Settings);
					this.Settings.Address = new CommsAddress(this.Settings.Address, slotNumber);
				}
			}
			this.ObjectGuid = Guid.NewGuid();
		}

		/// <summary>
		/// Reads the static DeviceSupportProvider.DeviceProvider on first use; a null result is
		/// logged and not cached, so the next call tries again.
		/// </summary>
		protected FenveZa.DeviceSupport.Devices.DeviceProvider GetDeviceProvider()
		{
			if ((this._deviceProvider == null))
			{
				this._deviceProvider = DeviceSupportProvider.DeviceProvider;
				if ((this._deviceProvider == null))
				{
					Log.Warn("Get device provider returns null");
				}
			}
			return this._deviceProvider;
		}

		/// <summary>
		/// May run only once per object; attaches the provider's default device and throws
		/// ApplicationException if there is no provider or it returns no device.
		/// </summary>
		internal void Initialise()
		{
			if (this.IsInitialised)
			{
				throw new InvalidOperationException("Drive object is already initialised");
			}
			Log.Info("Initialise drive object");

			IDevice temp = null;
			if (this.GetDeviceProvider() != null)
			{
				temp = this.GetDeviceProvider().GetDevice();
			}

			if ((temp == null))
			{
				throw new ApplicationException("Database device not created");
			}
			this.SetDevice(temp);
		}

		/// <summary>
		/// Same as Initialise(), except that the device is requested from the provider for the
		/// given classifier.
		/// </summary>
		internal void Initialise(IClassifier classifier)
		{
			if (this.IsInitialised)
			{
				throw new InvalidOperationException("Drive object is already initialised");
			}
			Log.Info("Initialise drive object with classifier");

			IDevice temp = null;
			if (this.GetDeviceProvider() != null)
			{
				temp = this.GetDeviceProvider().GetDevice(classifier);
			}

			if ((temp == null))
			{
				throw new ApplicationException("Database device not created");
			}
			this.SetDevice(temp);
		}

		internal IDevice UnderlyingDevice
		{
			get { return this._dbDevice; }
		}

		/// <summary>
		/// Handlers added here must be removed through RemoveDeviceChangedHandlers before _dbDevice
		/// is replaced or disposed; otherwise the old device would keep raising events into this
		/// object.
		/// </summary>
		private void AddDeviceChangedHandlers()
		{
			if ((this._dbDevice != null))
			{
				_dbDevice.PropertyChanged += this.OnPropertyChanged;
				_dbDevice.ConfigurationStateChanged += this.OnConfigurationStateChanged;
				_dbDevice.OnlineStateChanged += this.OnOnlineStateChanged;
				_dbDevice.DestinationPropertyChanged += this.OnDestinationPropertyChanged;
			}
		}

		private void RemoveDeviceChangedHandlers()
		{
			if ((this._dbDevice != null))
			{
				_dbDevice.PropertyChanged -= this.OnPropertyChanged;
				_dbDevice.ConfigurationStateChanged -= this.OnConfigurationStateChanged;
				_dbDevice.OnlineStateChanged -= this.OnOnlineStateChanged;
				_dbDevice.DestinationPropertyChanged -= this.OnDestinationPropertyChanged;
			}
		}

		/// <summary>
		/// Unhooks the old device only when a different one is given. A null device leaves the
		/// object with no device but still marks it initialised. Each call assigns a fresh
		/// ObjectGuid.
		/// </summary>
		protected void SetDevice(IDevice device)
		{
			if ((!ReferenceEquals(device, this._dbDevice) && this._dbDevice != null))
			{
				this.RemoveDeviceChangedHandlers();
			}
			this._dbDevice = device;
			if ((this._dbDevice != null))
			{
				this._dbDevice.Owner = this;
				this.AddDeviceChangedHandlers();
				this.RequerySlots();
			}
			this.IsInitialised = true;
			this.ObjectGuid = Guid.NewGuid();
		}

		/// <summary>
		/// Runs only when the attached device is classified as a Drive and this object is a Drive.
		/// New slot numbers get a wrapper if usable. For known numbers, the option is swapped when
		/// the device behind the slot changed: with device A replaced by B, the wrapper gets
		/// SetOption(new Option(this, B)), and with no device it gets SetOption(null). Wrappers for
		/// numbers the device no longer reports are left in place.
		/// </summary>
		private void RequerySlots()
		{
			if (_dbDevice == null || _dbDevice.Classifier == null || _dbDevice.Classifier.DeviceType != DeviceType.Drive || !(this is Services.Database.MarvinDeviceData.Drive))
				return;

			Log.Debug("Requerying device slots");
			foreach (var slot in _dbDevice.Slots)
			{
				if (!_slots.ContainsKey(slot.Number))
				{
					Log.Debug($@"Requerying device slots: New slot, #{slot.Number}");


					// An unusable slot is not stored, so a later requery sees its number as new
					// again and re-checks it.
					if (CanSlotBeUsed(slot))
					{
						var slotObject = new FenveZa.Services.Database.MarvinDeviceData.SlotObject(this as FenveZa.Services.Database.MarvinDeviceData.Drive, slot);
						if (slot.Device != null)
						{
							Log.Debug("Setting option");

							var newSlot = new FenveZa.Services.Database.MarvinDeviceData.Option(this, slot.Device);
							// A null override map counts as no override for this slot.
							if (this.OptionGuidOverrides?.ContainsKey(slot.Number) ?? false)
							{
								newSlot.ObjectGuid = this.OptionGuidOverrides[slot.Number];
							}

							slotObject.SetOption(newSlot);
						}

						_slots.Add(slot.Number, slotObject);
					}
				}
				else if (_slots[slot.Number].UnderlyingDevice != slot.Device)
				{
					Log.Debug($@"Requerying device slots: SlotChanged, #={slot.Number}, old={_slots[slot.Number].Device}, new={slot.Device}");
					_slots[slot.Number].SetOption(slot.Device == null ? null : new Services.Database.MarvinDeviceData.Option(this, slot.Device));
				}
			}
		}

		/// <summary>
		/// A slot is usable when it already holds a device or offers at least one available entry.
		/// </summary>
		private static bool CanSlotBeUsed(ISlot slot)
		{
			return slot.Device != null || slot.Available.Any();
		}

		public virtual bool IsInitialised { get; protected set; }

		public virtual string UserNotes { get; set; }

		public virtual int SortIndex { get; set; }

		#region RideThrough

		/// <summary>
		/// Returns (slot number, menu, parameter number, current value) for each macro that
		/// resolves on this device. When includeSlots is true, it adds the same tuples from each
		/// slot device that is a Device, recursing with includeSlots false so only one level is
		/// visited. The list is built eagerly, so values are read before any defaulting starts.
		/// </summary>
		protected IEnumerable<(int slot, int menu, int number, PValue value)> GetRideThroughValues(bool includeSlots)
		{
			List<(int slot, int menu, int number, PValue value)> cache = new List<(int slot, int menu, int number, PValue value)>();

			foreach (string macro in this.DefaultRideThroughMacros)
			{
				var parameter = this.Parameter(macro);
				if (parameter != null)
				{
					cache.Add((this.SlotNumber, parameter.MenuNumber, parameter.Number, parameter.GetValue()));
				}
			}

			if (includeSlots)
			{
				foreach (var slot in this.Slots)
				{
					if (slot.Device is Device device)
					{
						cache.AddRange(device.GetRideThroughValues(false));
					}
				}
			}

			return cache;
		}

		/// <summary>
		/// Writes back each entry whose slot number equals this device's SlotNumber, then hands the
		/// whole list to every slot device, which picks out its own entries. For example, an entry
		/// (3, 1, 10, v) is applied only on the device whose SlotNumber is 3. Parameters that no
		/// longer exist are skipped.
		/// </summary>
		protected void ApplyRideThroughValues(IEnumerable<(int slot, int menu, int number, PValue value)> cache)
		{
			foreach (var rideThrouthValue in cache)
			{
				if (rideThrouthValue.slot == this.SlotNumber)
				{
					var parameter = this.Parameter(rideThrouthValue.menu, rideThrouthValue.number);
					if (parameter != null)
					{
						parameter.Value = rideThrouthValue.value;
					}
				}
			}

			foreach (var slot in this.Slots)
			{
				if (slot.Device is Device device)
				{
					device.ApplyRideThroughValues(cache);
				}
			}
		}

		#endregion


		/// <summary>
		/// Slot devices are handled before this one. Each provider reference is read before
		/// detaching so that it can still be disposed afterwards; disposal happens only when
		/// dispose is true and the provider implements IDisposable.
		/// </summary>
		public void DetachValueProviders(bool dispose)
		{
			IValueProvider vp;
			foreach (var slot in this.Slots)
			{
				if (slot.Device != null)
				{
					vp = slot.Device.ValueProvider;
					if (vp != null)
					{
						slot.Device.DetachValueProvider();
					}
					if (dispose && vp is IDisposable)
					{
						((IDisposable)vp).Dispose();
					}
				}
			}
			vp = this.ValueProvider;
			if (vp != null)
			{
				this.DetachValueProvider();
			}
			if (dispose && vp is IDisposable)
			{
				((IDisposable)vp).Dispose();
			}
		}

		/// <summary>
		/// Closes only this device's provider; slot devices are not visited.
		/// </summary>
		public void CloseValueProviders()
		{
			this.CloseValueProvider();
		}

		/// <summary>
		/// Returns false when no device is attached. Unlike the DisplayName setter, it raises no
		/// PropertyChanged.
		/// </summary>
		public virtual bool Rename(string newName)
		{
			if ((this._dbDevice != null))
			{
				this._dbDevice.DisplayName = newName;
				return true;
			}
			return false;
		}

		public Guid Guid
		{
			get { return this.ObjectGuid; }
		}


		public string DisplayName
		{
			get
			{
				if ((this._dbDevice == null))
				{
					return String.Empty;
				}
				return this._dbDevice.DisplayName;
			}
			set
			{
				// Raises events only on an actual change, and also raises DisplayNameWithAddress
				// because that name is built from this one.
				if ((this._dbDevice != null && this._dbDevice.DisplayName != value))
				{
					this._dbDevice.DisplayName = value;
					this.RaisePropertyChanged("DisplayName");
					this.RaisePropertyChanged("DisplayNameWithAddress");
				}
			}
		}

		internal string InternalDisplayName
		{
			get
			{
				return this._dbDevice == null ? "" : this._dbDevice.DisplayName;
			}
			set
			{
				// Raises only DisplayName, not DisplayNameWithAddress.
				if ((this._dbDevice != null && !string.Equals(value, this._dbDevice.DisplayName)))
				{
					_dbDevice.DisplayName = value;
					RaisePropertyChanged("DisplayName");
				}
			}
		}

		/// <summary>
		/// Returns the FilePath inherited from the base class.
		/// </summary>
		public string DirectoryName
		{
			get { return this.FilePath; }
		}

		public string Help
		{
			get { return this._dbDevice == null ? "" : this._dbDevice.Help; }
		}

		public string GetDiagnosticsIdentifier()
		{
			return this._dbDevice == null ? "" : this._dbDevice.GetDiagnosticsIdentifier();
		}

		public string ParameterReferenceGuide
		{
			get { return this._dbDevice == null ? "" : this._dbDevice.ParameterReferenceGuide; }
		}

		public ulong SerialNumber
		{
			get { return this._dbDevice == null ? 0 : this._dbDevice.SerialNumber; }
		}

		public int SlotNumber
		{
			get { return this._dbDevice == null ? 0 : this._dbDevice.SlotNumber; }
		}

		public int FirmwareVersion
		{
			get { return this._dbDevice == null ? 0 : this._dbDevice.FirmwareVersion; }
		}

		public string MetaData
		{
			get { return this._dbDevice == null ? "" : this._dbDevice.MetaData; }
		}

		public string Image
		{
			get { return this._dbDevice == null ? "" : this._dbDevice.Image; }
		}

		public IEnumerable<IEnum> Languages
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Languages; }
		}

		public IEnumerable<IModel> Models
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Models; }
		}

		public IEnumerable<IMode> Modes
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Modes; }
		}

		public IEnumerable<IRegion> Regions
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Regions; }
		}

		public IEnumerable<IVersion> Versions
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Versions; }
		}

		/// <summary>
		/// Ride-through values include slot devices only for Drive scope. They are captured before
		/// defaulting and restored only if the default succeeded. Telemetry records the outcome
		/// either way, and the result is false when no device is attached.
		/// </summary>
		public virtual bool Default(IEnum region, DefaultScope scope)
		{
			var rideThroughValues = this.GetRideThroughValues(scope == DefaultScope.Drive);

			bool result = this._dbDevice != null && this._dbDevice.Default(region, scope);

			// Pause to allow parameters to be set
			if (this._dbDevice?.ValueProvider is ICommsValueProvider)
			{
				System.Threading.Thread.Sleep(100);
			}

			if (result)
			{
				this.ApplyRideThroughValues(rideThroughValues);
			}
			TelemetryProvider.AddEvent("Default", result);
			return result;
		}

		/// <summary>
		/// False when no device is attached; the outcome is recorded in telemetry either way.
		/// </summary>
		public bool Reset()
		{
			bool result = this._dbDevice != null && this._dbDevice.Reset();

			TelemetryProvider.AddEvent("Reset", result);

			return result;
		}

		public bool ResetOptions()
		{
			return this._dbDevice != null && this._dbDevice.ResetOptions();
		}

		public void ClearMonitoring(object user)
		{
			if ((this._dbDevice != null))
			{
				this._dbDevice.ClearMonitoring(user);
			}
		}

		public virtual bool SaveToValueProvider(bool force = true)
		{
			return this._dbDevice != null && this._dbDevice.SaveToValueProvider(force);
		}

		public IValueProvider ValueProvider
		{
			get { return this._dbDevice == null ? null : this._dbDevice.ValueProvider; }
		}

		public void CloseValueProvider()
		{
			if ((this._dbDevice != null))
			{
				this._dbDevice.CloseValueProvider();
			}
		}

		/// <summary>
		/// When the object is not yet initialised, this attaches the provider's default device and
		/// hooks its events, but it neither runs RequerySlots nor sets IsInitialised. The later
		/// call to OpenValueProvider needs _dbDevice to be non-null by then.
		/// </summary>
		public void OpenValueProvider(IValueProvider valueProvider)
		{
			if (!this.IsInitialised)
			{
				if (this.GetDeviceProvider() != null)
				{
					this._dbDevice = this.GetDeviceProvider().GetDevice();
				}
				if (this._dbDevice != null)
				{
					this._dbDevice.Owner = this;
					this.AddDeviceChangedHandlers();
				}
				else
				{
					Log.Error("Failed to get a device from the marvin provider");
				}
			}
			// A drive made from a link alone (CreateAnonymousDrive) takes its device from the node's identity.
			if (this._dbDevice?.Classifier == null && valueProvider is FenveZa.Identification.ICommsNodeIdentification node
				&& (node.DeviceIdentification != null || node.Identify() == FenveZa.Identification.IdentificationStatus.Success))
			{
				// Falls back to the current device when no provider exists or the provider returns
				// nothing for the node.
				this.SetDevice(this.GetDeviceProvider()?.GetDevice(node) ?? this._dbDevice);
			}
			Log.Info("OpenValueProvider start");
			this._dbDevice.OpenValueProvider(valueProvider);
			Log.Info("OpenValueProvider complete");

			// Settings are taken from the value provider by type: a connection's settings, another
			// settings provider's settings, or, for a file provider with an address, a new
			// address-and-baud pair. That pair is copied into the existing Settings when there is
			// one.
			if (valueProvider is IConnection connection)
			{
				this.Settings = connection.Settings;
			}
			else if (valueProvider is IConnectionSettingsProvider provider)
			{
				this.Settings = provider.Settings;
			}
			else if (valueProvider is IFileValueProvider fileValueProvider && fileValueProvider.CommsAddress != null)
			{
				var settings = new ConnectionSettings(fileValueProvider.CommsAddress, fileValueProvider.CommsBaudRate);

				if (this.Settings != null)
				{
					this.Settings.Copy(settings);
				}
				else
				{
					this.Settings = settings;
				}
			}
		}

		public void DetachValueProvider()
		{
			if ((this._dbDevice != null))
			{
				this._dbDevice.DetachValueProvider();
			}
		}

		/// <summary>
		/// Disconnected when no device is attached, so IsOnline is then false.
		/// </summary>
		public FenveZa.Common.Devices.OnlineState OnlineState
		{
			get
			{
				return this._dbDevice != null
					? this._dbDevice.OnlineState
					: FenveZa.Common.Devices.OnlineState.Disconnected;
			}
		}

		public bool IsOnline
		{
			get { return this.OnlineState == FenveZa.Common.Devices.OnlineState.Online; }
		}

		/// <summary>
		/// Subscribers are stored in WeakEventManager under "OnlineStateChanged" and called by
		/// OnOnlineStateChanged.
		/// </summary>
		public event OnlineStateChanged OnlineStateChanged
		{
			add
			{
				this.WeakEventManager.AddEventHandler(value, "OnlineStateChanged");
			}
			remove
			{
				this.WeakEventManager.RemoveEventHandler(value, "OnlineStateChanged");
			}
		}

		/// <summary>
		/// Re-raises the device's event with this object as sender, then announces IsOnline, which
		/// is derived from OnlineState.
		/// </summary>
		private void OnOnlineStateChanged(object sender, FenveZa.Common.Devices.OnlineState state)
		{
			this.WeakEventManager.HandleEvent("OnlineStateChanged", this, state);
			this.RaisePropertyChanged("IsOnline");
		}

		/// <summary>
		/// Subscribers are kept under the "DestinationPropertyChanged" key and called from
		/// OnDestinationPropertyChanged.
		/// </summary>
		public event EventHandler DestinationPropertyChanged
		{
			add
			{
				this.WeakEventManager.AddEventHandler(value, "DestinationPropertyChanged");
			}
			remove
			{
				this.WeakEventManager.RemoveEventHandler(value, "DestinationPropertyChanged");
			}
		}

		private void OnDestinationPropertyChanged(object sender, EventArgs args)
		{
			this.WeakEventManager.HandleEvent("DestinationPropertyChanged", this, args);
		}

		public void ResetModifiedByUser()
		{
			if ((this._dbDevice != null))
			{
				this._dbDevice.ResetModifiedByUser();
			}
		}

		public bool IsModifiedByUser
		{
			get { return this._dbDevice != null && this._dbDevice.IsModifiedByUser; }
		}

		/// <summary>
		/// Without a device, the getter returns null and the setter does nothing.
		/// </summary>
		public object Owner
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Owner; }
			set
			{
				if ((this._dbDevice != null))
				{
					this._dbDevice.Owner = value;
				}
			}
		}

		public void GenerateFile(GeneratedFileType fileType, DeviceScope scope, string path)
		{
			if ((this._dbDevice != null))
			{
				this._dbDevice.GenerateFile(fileType, scope, path);
			}
		}

		public void UpdateCustomMenus(IFileValueProvider valueProvider)
		{
			if ((this._dbDevice != null))
			{
				this._dbDevice.UpdateCustomMenus(valueProvider);
			}
		}

		/// <summary>
		/// Subscribers are called by OnConfigurationStateChanged after any slot requery.
		/// </summary>
		public event ConfigurationStateChanged ConfigurationStateChanged
		{
			add
			{
				this.WeakEventManager.AddEventHandler(value, "ConfigurationStateChanged");
			}
			remove
			{
				this.WeakEventManager.RemoveEventHandler(value, "ConfigurationStateChanged");
			}
		}

		public ConfigurationState ConfigurationState
		{
			// Reports Error when no device is attached.
			get { return this._dbDevice == null ? ConfigurationState.Error : this._dbDevice.ConfigurationState; }
		}

		/// <summary>
		/// On Complete, slots are requeried before subscribers run, so handlers already see the
		/// updated Slots. Exceptions thrown by subscribers are logged and swallowed; this call
		/// passes only the state, with no sender.
		/// </summary>
		private void OnConfigurationStateChanged(ConfigurationState state)
		{
			Log.Info("Config state changed : " + state.ToString());
			if (state == ConfigurationState.Complete)
			{
				this.RequerySlots();
			}

			try
			{
				this.WeakEventManager.HandleEvent("ConfigurationStateChanged", state);
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
		}

		/// <summary>
		/// With a file value provider, the display name is kept across the mode change and local
		/// properties are cleared on this device and, for a drive, on each option. That branch
		/// returns without telemetry. Otherwise, only the ride-through restore and telemetry
		/// follow.
		/// </summary>
		public virtual bool SetMode(IEnum mode, IEnum region, DefaultScope scope)
		{
			Log.Info("SetMode()");

			var rideThroughValues = this.GetRideThroughValues(scope == DefaultScope.Drive);

			bool result;
			if (this.ValueProvider is IFileValueProvider)
			{
				string name = this.DisplayName;

				result = this._dbDevice != null && this._dbDevice.SetMode(mode, region, scope);

				// Clearing with "*" also raises PropertyChanged with "PropertyCollection.Reset".
				this.RemoveProperty("*");

				if (this.Type == DeviceType.Drive)
				{
					// Slot devices that are not IOption give null and are skipped by the
					// null-conditional call.
					foreach (var slot in this.Slots)
					{
						((IPropertyCollection)(slot.Device as IOption))?.RemoveProperty("*");
					}
				}
				

				if (result)
				{
					// Restores the name captured before SetMode, which the mode change may have
					// replaced.
					this.DisplayName = name;
					this.ApplyRideThroughValues(rideThroughValues);
				}
				return result;
			}

			result = this._dbDevice != null && this._dbDevice.SetMode(mode, region, scope);
			if (result)
			{
				this.ApplyRideThroughValues(rideThroughValues);
			}
			TelemetryProvider.AddEvent("SetMode", result);
			return result;
		}

		public IClassifier Classifier
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Classifier; }
		}

		public IEnum Language
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Language; }
			set
			{
				if ((this._dbDevice != null))
				{
					_dbDevice.Language = value;
				}
			}
		}

		public IMode Mode
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Mode; }
			// Always uses the current Region and Drive scope, and raises VisualStructures whether
			// or not SetMode succeeded.
			set
			{
				this.SetMode(value, this.Region, DefaultScope.Drive);
				this.RaisePropertyChanged("VisualStructures");
			}
		}

		public IModel Model
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Model; }
			set
			{
				if ((this._dbDevice != null))
				{
					_dbDevice.Model = value;
				}
			}
		}

		public IRegion Region
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Region; }
			set
			{
				if ((this._dbDevice != null))
				{
					_dbDevice.Region = value;
				}
			}
		}

		public DeviceType Type
		{
			// Returns the out-of-range value -1 cast to DeviceType when no device is attached.
			get { return this._dbDevice == null ? ((DeviceType)(-1)) : this._dbDevice.Type; }
		}

		/// <summary>
		/// A parameter file with a classifier takes priority over the device's version. The setter
		/// only writes to that file classifier; in every other case it does nothing.
		/// </summary>
		public IVersion Version
		{
			get
			{
				if ((this.ValueProvider is IParameterFile) && ((IFileValueProvider)this.ValueProvider).Classifier != null)
				{
					return ((IFileValueProvider)this.ValueProvider).Classifier.Version;
				}
				return this._dbDevice == null ? null : this._dbDevice.Version;
			}
			set
			{
				if ((this.ValueProvider is IParameterFile) && ((IFileValueProvider)this.ValueProvider).Classifier != null)
				{
					((IFileValueProvider)this.ValueProvider).Classifier.Version = value;
				}
			}
		}

		/// <summary>
		/// Returns null for a slot number that has no wrapper.
		/// </summary>
		public ISlot Slot(int slotNumber)
		{
			SlotObject _slot = null;
			if (this._slots != null)
			{
				this._slots.TryGetValue(slotNumber, out _slot);
			}
			return _slot;
		}

		public IEnumerable<ISlot> Slots
		{
			// Exposes the live dictionary values, so wrappers added by a later RequerySlots appear
			// without another call.
			get { return this._slots == null ? null : this._slots.Values; }
		}

		public IMenu Menu(string menuName)
		{
			return this._dbDevice == null ? null : this._dbDevice.Menu(menuName);
		}

		public IMenu Menu(int menuNumber)
		{
			return this._dbDevice == null ? null : this._dbDevice.Menu(menuNumber);
		}

		public IEnumerable<string> MenuNames
		{
			get { return this._dbDevice == null ? null : this._dbDevice.MenuNames; }
		}

		public IEnumerable<int> MenuNumbers
		{
			get { return this._dbDevice == null ? null : this._dbDevice.MenuNumbers; }
		}

		public IEnumerable<IMenu> Menus
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Menus; }
		}

		public IMenu this[string menuName]
		{
			get { return this.Menu(menuName); }
		}

		public IMenu this[int menuNumber]
		{
			get { return this.Menu(menuNumber); }
		}

		public IEnumerable<IParameter> ParameterSearch(string searchString)
		{
			return this._dbDevice == null ? null : this._dbDevice.ParameterSearch(searchString);
		}

		public IParameter Parameter(int menuNumber, int parameterNumber)
		{
			return this._dbDevice == null ? null : this._dbDevice.Parameter(menuNumber, parameterNumber);
		}

		public IEnumerable<IParameter> Parameters
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Parameters; }
		}

		/// <summary>
		/// Any exception from the device indexer is swallowed, and null is returned.
		/// </summary>
		public IParameter this[int menuNumber, int parameterNumber]
		{
			get
			{
				try
				{
					return this._dbDevice == null ? null : this._dbDevice[menuNumber, parameterNumber];
				}
				catch (Exception)
				{
					return null;
				}
			}
		}

		public IParameter Parameter(string parameterName)
		{
			return this._dbDevice == null ? null : this._dbDevice.Parameter(parameterName);
		}

		public IEnumerable<IProperty> Properties
		{
			get { return this._dbDevice == null ? null : this._dbDevice.Properties; }
		}

		public IProperty Property(string name)
		{
			return this._dbDevice == null ? null : this._dbDevice.Property(name);
		}

		/// <summary>
		/// Subscribers are called by RaisePropertyChanged, which also forwards the device's own
		/// PropertyChanged events.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				this.WeakEventManager.AddEventHandler(value, "PropertyChanged");
			}
			remove
			{
				this.WeakEventManager.RemoveEventHandler(value, "PropertyChanged");
			}
		}

		/// <summary>
		/// Only NotImplementedException from a subscriber is caught and logged; any other exception
		/// reaches the caller.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName)
		{
			try
			{
				this.WeakEventManager.HandleEvent("PropertyChanged",
					this, new PropertyChangedEventArgs(propertyName));
			}
			catch (NotImplementedException ex)
			{
				Log.Error("RaisePropertyChanged", ex);
			}
		}

		/// <summary>
		/// Re-raises the device's change with this object as sender; a DisplayName change also
		/// announces DisplayNameWithAddress.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(e.PropertyName);
			if (e.PropertyName == "DisplayName")
			{
				RaisePropertyChanged("DisplayNameWithAddress");
			}
		}



		#region IDevicePropertyAccessor Members

		/// <summary>
		/// These members read and write only the local _propertyCollection, never the device's
		/// Properties.
		/// </summary>
		public bool HasProperty(string name)
		{
			return this._propertyCollection.ContainsKey(name);
		}

		public IEnumerable<PropertyItem> PropertyCollection
		{
			get
			{
				return this._propertyCollection.Values;
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for an unknown name rather than returning null.
		/// </summary>
		public PropertyItem GetProperty(string propertyName)
		{
			if (this._propertyCollection.ContainsKey(propertyName))
			{
				return this._propertyCollection[propertyName];
			}
			throw new KeyNotFoundException("No such property: " + propertyName);
		}

		public string GetPropertyValue(string propertyName)
		{
			if (this._propertyCollection.ContainsKey(propertyName))
			{
				return this._propertyCollection[propertyName].Value;
			}
			throw new KeyNotFoundException("No such property: " + propertyName);
		}

		/// <summary>
		/// Returns defaultValue when the name is absent, instead of throwing.
		/// </summary>
		public string GetPropertyValue(string name, string defaultValue)
		{
			return !this._propertyCollection.ContainsKey(name) ? defaultValue : this._propertyCollection[name].Value;
		}

		/// <summary>
		/// Stored under property.Name, replacing any item already stored under that name.
		/// </summary>
		public void SetProperty(PropertyItem property)
		{
			this._propertyCollection[property.Name] = property;
		}

		/// <summary>
		/// The item is created as not persistent, and its last flag is false.
		/// </summary>
		public void SetProperty(string propertyName, string value)
		{
			this._propertyCollection[propertyName] = new PropertyItem(propertyName, value, false, false);
		}

		public void SetProperty(string propertyName, string value, bool persistent)
		{
			this._propertyCollection[propertyName] = new PropertyItem(propertyName, value, persistent, false);
		}

		/// <summary>
		/// "*" clears all items and raises PropertyCollection.Reset. Removing a single name raises
		/// nothing and returns false if the name was absent.
		/// </summary>
		public bool RemoveProperty(string propertyName)
		{
			if (propertyName == "*")
			{
				this._propertyCollection.Clear();
				this.RaisePropertyChanged("PropertyCollection.Reset");
				return true;
			}

			if (this._propertyCollection.ContainsKey(propertyName))
			{
				this._propertyCollection.Remove(propertyName);
				return true;
			}

			return false;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// The base object is disposed first, then each slot device, then the wrappers are cleared.
		/// Last, the device's handlers are removed before the device itself is disposed and
		/// released.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			_deviceProvider = null;


			// Should also dispose all slot (child) objects
			foreach (var slot in this.Slots)
			{
				((IDisposable)slot.Device)?.Dispose();
			}

			this._slots.Clear();


			if ((this._dbDevice != null))
			{
				this.RemoveDeviceChangedHandlers();
                _dbDevice.Dispose();
				this._dbDevice = null;
			}
		}

		#endregion


		/// <summary>
		/// Replaced by the option constructor and by OpenValueProvider; the parameterless
		/// constructor starts it as a new ConnectionSettings.
		/// </summary>
		public ConnectionSettings Settings { get; protected set; }

	    public bool HasTransferableChildren => false;

	    /// <summary>
	    /// Returns null rather than an empty list when no device is attached.
	    /// </summary>
	    public ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues)
		{
			return this._dbDevice?.SetValues(parametersAndValues);
		}

		/// <summary>
		/// Returns null when no device is attached.
		/// </summary>
		public IEnumerable<PValue> GetValues(IEnumerable<IParameter> parameters)
		{
			return this._dbDevice?.GetValues(parameters);
		}

		public bool RequestValues(IEnumerable<IParameter> parameters)
		{
			return this._dbDevice != null && (this._dbDevice).RequestValues(parameters);
		}

		/// <summary>
		/// Unlike the other events, subscribers attach directly to the current device. Handlers
		/// added while no device is attached are dropped, and they are not moved to a device
		/// attached later.
		/// </summary>
		public event RequestValuesEvent RequestValuesComplete
		{
			add
			{
				if ((this._dbDevice != null))
				{
					this._dbDevice.RequestValuesComplete += value;
				}
			}
			remove
			{
				if ((this._dbDevice != null))
				{
					this._dbDevice.RequestValuesComplete -= value;
				}
			}
		}
	}
}
