using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.Virgo.UI.Views.Common.DriveViewHost.Strings;

namespace FenveZa.Virgo.UI.Views.Common.DriveViewHost.ViewModels
{
	/// <summary>
	/// The view model use by the host drive view
	/// </summary>
	[ExportDriveView("Virgo.UI.Hosts.FilteredViewHost")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class FilteredHostViewModel : DriveViewModelBase, IViewHost, IView, IViewEvents, IDelegatingSelectionProvider, IRibbonContextTabProvider
	{
		private IDeviceView _hostedView;   ///< The view that is being hosted
		
		/// <summary>
		/// Indicates the drive is in an incompatible state to display the view i.e. HD mode when the view doesn't support it
		/// </summary>
		private bool _incompatibleMode;
		
		private bool _isOverlayVisible;          ///< True if the overlay is displayed

		/// <summary>
		/// True while the drive's configuration state is Failed. It drives the comms-loss overlay.
		/// </summary>
		private bool _isCommsFailure;

		// Private fields
		private bool _isHostEnabled;             ///< True if the host is enabled i.e. not comms failure

		private string _overlayText;             ///< The drive communications message to be displayed over the top of the view

		/// <summary>
		/// Guards HookToDriveEvents against subscribing twice.
		/// </summary>
		private bool _hookedToDriveEvents;       ///< Indicates if the host has successfully hooked into the multi-bay drive events or not
		
		private bool _contextTabsRequested;      ///< Flag indicating ContextTab requested by the host
		private bool _localToolbarVisible;       ///< Flag indicating whether to show the local toolbar

		/// <summary>
		/// Set once the toolbar has been built from context tabs.
		/// </summary>
		private bool _localToolbarInitialised;   ///< Indicates if the local toolbar has been initialised
		private ObservableCollection<Control> _localToolbarControls;   ///< The controls that make up the local toolbar

		#region IViewHost members

		/// <summary>
		/// Called to initialise the host view and its view, updating data if required
		/// </summary>
		public void Initialise()
		{
			// Precondition: HostedView must be set before Initialise is called.
			if (HostedView == null)
			{
				throw new NullReferenceException("Hosted View must be set before the host is initialised");
			}

			HostedView.Initialise();

			// Hook into the hosted view's title changed event
			HostedView.TitleChanged += OnHostedViewTitleChanged;

			// Hook into ribbon content changed event
			if (HostedView is IRibbonContextTabProvider)
			{
				((IRibbonContextTabProvider) HostedView).ContentChanged += OnHostViewRibbonContentChanged;
			}

			// Hook up only after the hosted view is initialised, since the device is read from the
			// hosted view.
			this.HookToDriveEvents();

			this.IsInitialised = true;
		}
		#endregion

		#region IView members

		/// <summary>
		/// Raised when the view has a new title
		/// </summary>
		public event EventHandler TitleChanged;

		/// <summary>
		/// Gets or sets the information describing the hosted view
		/// </summary>
		public IViewInfo ViewInfo
		{
			// With no hosted view, the getter returns null and the setter does nothing.
			get { return HostedView == null ? null : HostedView.ViewInfo; }
			set
			{
				if (HostedView != null)
				{
					HostedView.ViewInfo = value;
				}
			}
		}

		/// <summary>
		/// Gets the title of the view
		/// </summary>
		public string Title
		{
			// With no hosted view, the title is empty rather than null.
			get { return HostedView == null ? string.Empty : HostedView.Title; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance of the view displays live drive data (i.e. comms enabled inverter)
		/// </summary>
		public bool IsLiveData
		{
			// Live data requires a comms-backed value provider. It is false when there is no
			// device.
			get { return ViewDevice != null && (ViewDevice.ValueProvider is ICommsValueProvider); }
		}

		/// <summary>
		/// Gets a value indicating whether this instance of the host view is enabled
		/// This is not the drive comms state, but does respond to comms state changes
		/// </summary>
		public bool IsHostEnabled
		{
			get { return _isHostEnabled; }
			private set
			{
				if (value != _isHostEnabled)
				{
					_isHostEnabled = value;
					this.RaisePropertyChanged(() => IsHostEnabled);
				}
			}
		}

		/// <summary>
		/// Gets the size of the host header that should be displayed.
		/// </summary>
		public HostViewHeaderSize HeaderSize
		{
			// Views whose info is not an IViewInfo2 get the normal header size.
			get { return ViewInfo is IViewInfo2 ? ((IViewInfo2) ViewInfo).HostViewHeaderSize : HostViewHeaderSize.Normal; }
		}

		/// <summary>
		/// Gets the drive comms warning message to be be displayed
		/// </summary>
		public string OverlayText
		{
			get { return _overlayText; }
			private set
			{
				// This raises the notification on every assignment, even when the value is
				// unchanged.
				_overlayText = value;
				this.RaisePropertyChanged(() => OverlayText);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the overlay (drive comms warning message) is visible
		/// </summary>
		public bool IsOverlayVisible
		{
			get { return _isOverlayVisible; }
			private set
			{
				_isOverlayVisible = value;
				this.RaisePropertyChanged(() => IsOverlayVisible);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the drive has a connection, but it has failed (drive returned error)
		/// </summary>
		public bool IsCommsFailure
		{
			get { return _isCommsFailure; }

			private set
			{
				// Only a real change raises the notification and recomputes the overlay.
				if (value != _isCommsFailure)
				{
					_isCommsFailure = value;
					this.RaisePropertyChanged(() => IsCommsFailure);

					// Update the overlay as well
					UpdateOverlay();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the local toolbar is visible.
		/// </summary>
		public bool LocalToolbarVisible
		{
			get { return _localToolbarVisible; }
			private set
			{
				_localToolbarVisible = value;
				this.RaisePropertyChanged(() => this.LocalToolbarVisible);
			}
		}

		/// <summary>
		/// Gets the local toolbar controls.
		/// </summary>
		public ObservableCollection<Control> LocalToolbarControls
		{
			get { return _localToolbarControls; }
			private set
			{
				_localToolbarControls = value;
				this.RaisePropertyChanged(() => this.LocalToolbarControls);
			}
		}

		#endregion

		#region IViewHost members

		/// <summary>
		/// Gets the host identifier - a unique identifier for this type of host
		/// </summary>
		public string HostId
		{
			get
			{
				return "Virgo.UI.Hosts.FilteredHostView";
			}
		}

		#endregion

		#region IDriveView members

		/// <summary>
		/// Gets or sets the view that is being hosted
		/// </summary>
		public IView HostedView
		{
			// Any value that is not an IDeviceView throws InvalidCastException. Null is accepted
			// and clears the hosted view.
			set { _hostedView = (IDeviceView) value; }
			get { return _hostedView; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the host provides a comms loss warning overlay.
		/// </summary>
		public bool EnableCommsLossOverlay { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the host provides an incompatible mode overlay i.e. for when the user attempts to open the view in an invalid edit mode
		/// </summary>
		public bool EnableIncompatibleModeOverlay { get; set; }

		#endregion

		#region IDelegatingSelectionProvider members

		/// <summary>
		/// Gets an object describing the currently selected items in the view.
		/// </summary>
		public object SelectionProvider
		{
			get { return HostedView; }
		}

		#endregion

		#region IRibbonContextTabProvider members

		/// <summary>
		/// Occurs when the ribbon tab context changes i.e. when the ribbon needs reloading
		/// </summary>
		public event EventHandler ContentChanged;

		/// <summary>
		/// Gets the Ribbon Context Tab for this view
		/// </summary>
		public IRibbonContextTabCollection ContextTab
		{
			get
			{
				if ((HostedView as IRibbonContextTabProvider) != null)
				{
					// This records that the shell has taken the hosted view's tabs, which stops
					// the local toolbar being rebuilt on activation.
					_contextTabsRequested = true;
					return (HostedView as IRibbonContextTabProvider).ContextTab;
				}
				// Null means the hosted view provides no ribbon tabs, and ConfigureLocalToolbar
				// then does nothing.
				return null;
			}
		}

		#endregion

		/// <summary>
		/// Called when the hosted view's title has changed
		/// </summary>
		private void OnHostedViewTitleChanged(object sender, EventArgs e)
		{
			if (TitleChanged != null)
			{
				TitleChanged(this, e);
			}

			this.RaisePropertyChanged(() => Title);
		}

		/// <summary>
		/// Called when the hosted view content has changed
		/// </summary>
		private void OnHostViewRibbonContentChanged(object sender, EventArgs e)
		{
			if (ContentChanged != null)
			{
				// The original sender is forwarded unchanged, unlike the title event, which uses
				// this host as the sender.
				ContentChanged(sender, e);
			}
		}

		/// <summary>
		/// Gets or sets the associated object for the view
		/// </summary>
		public object AssociatedObject
		{
			// Unlike ViewInfo, there is no null guard, so HostedView must be set.
			get { return HostedView.AssociatedObject; }
			set { HostedView.AssociatedObject = value; }
		}

		/// <summary>
		/// Gets or sets the current device.
		/// </summary>
		public override IDevice ViewDevice
		{
			get
			{
				return (_hostedView != null) ? _hostedView.ViewDevice : null;
			}

			set
			{
				if (_hostedView != null)
				{
					// Unhook before swapping the device, because both hooking methods read
					// ViewDevice. Unhooking now removes the handlers from the old device, and
					// HookToDriveEvents then subscribes to the new one.
					UnhookFromDriveEvents();
					_hostedView.ViewDevice = value;
					HookToDriveEvents();
				}
			}
		}

		/// <summary>
		/// Determines whether the [is open for] [the specified view] [with the specified argument[s]].
		/// </summary>
		/// <param name="associated">The associated.</param>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		public override bool IsOpenFor(object associated, IDictionary<string, object> arguments)
		{
			return HostedView != null && HostedView.IsOpenFor(associated, arguments);
		}

		/// <summary>
		/// Called when the parent view is closed
		/// </summary>
		public override void OnViewClosed()
		{
			// Inform the hosted view that it closed
			if (HostedView is IViewEvents)
			{
				((IViewEvents) HostedView).OnViewClosed();
			}

			// Clear the monitoring request for the device associated with this instance of the view
			ViewDevice?.ClearMonitoring(HostedView);

			// Unhook from hosted view events
			if (HostedView != null)
			{
				HostedView.TitleChanged -= OnHostedViewTitleChanged;
			}

			// Unhook last, while ViewDevice still resolves through the hosted view.
			this.UnhookFromDriveEvents();
		}

		/// <summary>
		/// Called when the parent view is disposed of
		/// </summary>
		public override void Dispose()
		{
			// The base is disposed first, then the hosted view, if it is disposable.
			base.Dispose();

			if (HostedView is IDisposable)
			{
				(HostedView as IDisposable).Dispose();
			}
		}

		/// <summary>
		/// Called when the view is made visible and gets focus
		/// </summary>
		public override void OnViewActivated()
		{
			// If the the hosted view doesn't provide its own Ribbon context tabs provide and has not been configured
			// Then get the Ribbon context tabs configured
			if (!this._contextTabsRequested && !this._localToolbarInitialised)
			{
				this.LocalToolbarControls = new ObservableCollection<Control>();
				ConfigureLocalToolbar();
			}

			// The hosted view is activated after the local toolbar has been built.
			if (HostedView is IViewEvents)
			{
				((IViewEvents) HostedView).OnViewActivated();
			}
		}

		/// <summary>
		/// Called when the view is hidden and is no longer the selected document
		/// </summary>
		public override void OnViewDeactivated()
		{
			if (HostedView is IViewEvents)
			{
				((IViewEvents) HostedView).OnViewDeactivated();
			}
		}

		#region Private methods

		#region Drive event handling

		/// <summary>
		/// Hooks the host view up to the events that the drive provides.
		/// <para>This includes watching for comms loss and device configuration events.</para>
		/// </summary>
		private void HookToDriveEvents()
		{
			IDevice device = ViewDevice;
			// The flag stops Initialise and the ViewDevice setter from both subscribing to the
			// same device, which would deliver every event twice.
			if (device == null || _hookedToDriveEvents)
			{
				// no devices for this view or popup or already hooked to device events
				return;
			}

			// Register for changes in the device's fields
			device.PropertyChanged += OnDrivePropertyChanged;

			foreach (ISlot slot in device.Slots)
			{
				slot.PropertyChanged += this.OnSlotPropertyChanged;

				// Monitor the slot's device
				if (slot.Device != null)
				{
					slot.Device.PropertyChanged += OnDrivePropertyChanged;
				}
			}

			// Register the configuration state changed events
			if (device.Classifier.DeviceType == DeviceType.Drive)
			{
				device.ConfigurationStateChanged += this.OnDeviceConfigurationStateChanged;
				// Seed the failure state from the device's current state, because the event only
				// reports later changes.
				this.IsCommsFailure = device.ConfigurationState == ConfigurationState.Failed;
			}
			else
			{
				// A device that is not an inverter follows its parent drive's configuration state.
				// A device that is not an IOption, or has no parent drive, leaves IsCommsFailure
				// unchanged.
				IDrive drive = (device as IOption)?.ParentDrive;
				if (drive != null)
				{
					drive.ConfigurationStateChanged += this.OnDeviceConfigurationStateChanged;
					this.IsCommsFailure = drive.ConfigurationState == ConfigurationState.Failed;
				}
			}

			device.OnlineStateChanged += OnDeviceOnlineStateChanged;

			// Update host enabled state
			this.IsHostEnabled = device.OnlineState != OnlineState.Offline;

			// Flag that we have now registered all the drive event handlers
			_hookedToDriveEvents = true;
		}

		/// <summary>
		/// Releases the event handler hooks to the device and changes its monitoring state.
		/// </summary>
		private void UnhookFromDriveEvents()
		{
			IDevice device = ViewDevice;
			if (device == null)
			{
				// no devices for this view or popup
				return;
			}

			// Unhook online/offline events
			device.OnlineStateChanged -= OnDeviceOnlineStateChanged;

			// Unhook configuration change events
			if (device.Classifier.DeviceType == DeviceType.Drive)
			{
				device.ConfigurationStateChanged -= this.OnDeviceConfigurationStateChanged;
			}
			else
			{
				IDrive drive = (device as IOption)?.ParentDrive;
				if (drive != null)
				{
					drive.ConfigurationStateChanged -= this.OnDeviceConfigurationStateChanged;
				}
			}

			// Unhook drive events
			device.PropertyChanged -= OnDrivePropertyChanged;

			foreach (ISlot slot in device.Slots)
			{
				slot.PropertyChanged -= this.OnSlotPropertyChanged;

				if (slot.Device != null)
				{
					slot.Device.PropertyChanged -= OnDrivePropertyChanged;
				}
			}

			// Going through the setter also clears the overlay, because the setter calls
			// UpdateOverlay when the value changes.
			this.IsCommsFailure = false;

			// Clearing the flag allows the host to hook again after the device changes.
			_hookedToDriveEvents = false;
		}

		#endregion

		/// <summary>
		/// Updates the user interface overlay for the host view to explain the visual drive state
		/// </summary>
		private void UpdateOverlay()
		{
			bool showOverlay = true;
			// Comms failure takes precedence over incompatible mode, so only one message is shown
			// at a time.
			if (this.IsCommsFailure & this.EnableCommsLossOverlay)
			{
				this.OverlayText = SR.CommsLossWarningText;
			}
			else if (_incompatibleMode & this.EnableIncompatibleModeOverlay)
			{
				this.OverlayText = SR.InvalidModeWarningText;
			}
			else
			{
				showOverlay = false;
			}

			this.IsOverlayVisible = showOverlay;
		}

		/// <summary>
		/// Configures the "local" toolbar.
		/// </summary>
		private void ConfigureLocalToolbar()
		{
			if (this.ContextTab != null && !this._localToolbarInitialised)
			{
				// Load the local toolbar and toolbar groups.
				LocalToolbarVisible = true;
				// The collection is cleared before filling so that controls are not added twice.
				this.LocalToolbarControls.Clear();

				foreach (IRibbonTab localTab in this.ContextTab.Tabs)
				{
					foreach (IRibbonGroup localToolbarGroup in localTab.Groups)
					{
						foreach (IRibbonItem localToolbarItem in localToolbarGroup.Controls)
						{
							IVariantControl localControl = localToolbarItem as IVariantControl;
							// Ribbon items are shrunk to the small variant so they fit the compact
							// local toolbar.
							if (localControl != null) localControl.VariantSize = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.VariantSize.Small;

							Control ctrl = localToolbarItem as Control;
							// Ribbon items that are not WPF Controls are left out of the toolbar.
							if (ctrl != null) this.LocalToolbarControls.Add(ctrl);
						}
					}
				}

				// Set only once tabs were found, so a host without tabs is checked again on the
				// next activation.
				this._localToolbarInitialised = true;
			}
		}

		/// <summary>
		/// Drive data changed
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
		private void OnDrivePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Hosted views that do not implement IDeviceViewEvents receive no drive notifications.
			if (!(HostedView is IDeviceViewEvents))
			{
				// This host view does not support drive property events
				return;
			}

			// Senders that are not devices are ignored.
			if (sender is IDevice)
			{
				IDevice device = (IDevice) sender;

				// Invoke the event handlers in the hosted view
				if (e.PropertyName == "Mode")
				{
					((IDeviceViewEvents) HostedView).OnModeChange(device.Mode);
				}

				if (e.PropertyName == "Region")
				{
					((IDeviceViewEvents) HostedView).OnRegionChange(device.Region);
				}

				if (e.PropertyName == "CustomMenus")
				{
					// An inverter reports its own mode. An option reports the mode of its parent
					// drive.
					if (device.Type == DeviceType.Drive)
					{
						((IDeviceViewEvents) HostedView).OnModeChange(device.Mode);
						return;
					}

					// Sometime we can get option changed events instead of inverter
					if (device is IOption)
					{
						((IDeviceViewEvents) HostedView).OnModeChange(((IOption) device).ParentDrive.Mode);
						return;
					}

					((IDeviceViewEvents) HostedView).OnModeChange(device.Mode);
				}
			}
		}

		/// <summary>
		/// Changed in slot data.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
		private void OnSlotPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Slot changes are forwarded only to hosted views that implement IDeviceViewEvents.
			if (!(HostedView is IDeviceViewEvents))
			{
				return;
			}

			if (e.PropertyName == "Device")
			{
				((IDeviceViewEvents) HostedView).OnSlotModuleChange(((ISlot) sender).Number);
				// A module change in a slot can change the hosted view's title, so re-raise
				// TitleChanged and Title, with this host as the sender.
				this.OnHostedViewTitleChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Device online state changed
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="state">The state.</param>
		private void OnDeviceOnlineStateChanged(object sender, OnlineState state)
		{
			this.IsHostEnabled = state != OnlineState.Offline;
			// The online state affects several derived properties, such as IsLiveData, so every
			// binding is refreshed.
			this.RaiseAllPropertiesChanged();
		}

		/// <summary>
		/// Device configuration state changed
		/// </summary>
		/// <param name="state">The state.</param>
		private void OnDeviceConfigurationStateChanged(ConfigurationState state)
		{
			// Failed sets the failure flag. Any other state clears it if it was set.
			if (state == ConfigurationState.Failed)
			{
				this.IsCommsFailure = true;
			}
			else if (_isCommsFailure)
			{
				this.IsCommsFailure = false;
			}
		}
		#endregion
	}
}
