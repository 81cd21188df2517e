using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.Virgo.UI.Views.Common.DriveViewHost.Strings;
using FenveZa.Virgo.UI.Views.Common.DriveViewHost.Utilities;

namespace FenveZa.Virgo.UI.Views.Common.DriveViewHost.ViewModels
{
	/// <summary>
	/// The plain host of a device view (chosen by DriveViewHostInfo for every IDeviceView): it passes
	/// the view's title, info, arguments, associated object and device through to the hosted view,
	/// forwards the view and drive events to it, offers its commit (ICommitData / IViewDataCommitObject)
	/// and shows the comms-loss / incompatible-mode overlay.
	/// </summary>
	[ExportDriveView("Virgo.UI.Hosts.DriveViewHost")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class DriveViewHostViewModel : DriveViewModelBase, IViewHost, IView, IViewEvents, IDelegatingSelectionProvider, IRibbonContextTabProvider
	{
		private IDeviceView _hostedView;   ///< The view that is being hosted

		private bool _incompatibleMode;          ///< True if the device mode is not one the view supports
		private bool _isOverlayVisible;          ///< True if the overlay is displayed
		private bool _isCommsFailure;            ///< True while the drive's configuration state is Failed
		private bool _isHostEnabled;             ///< True if the host is enabled i.e. device not offline
		private string _overlayText;             ///< The message displayed over the top of the view
		private bool _hookedToDriveEvents;       ///< Guards HookToDriveEvents against subscribing twice
		private bool _isCommitting;
		private DelegateCommand _commitCommand;
		private CommittedNotificationDelayer _committedNotificationDelayer;

		#region IViewHost members

		public string HostId
		{
			get { return "Virgo.UI.Hosts.DriveViewHost"; }
		}

		public IView HostedView
		{
			// Any value that is not an IDeviceView throws InvalidCastException.
			get { return _hostedView; }
			set { _hostedView = (IDeviceView) value; }
		}

		public bool EnableCommsLossOverlay { get; set; }

		public bool EnableIncompatibleModeOverlay { get; set; }

		/// <summary>
		/// Initialises the hosted view, then follows its title, ribbon content and device.
		/// </summary>
		public void Initialise()
		{
			if (HostedView == null)
			{
				throw new NullReferenceException("Hosted View must be set before the host is initialised");
			}

			HostedView.Initialise();
			HostedView.TitleChanged += OnHostedViewTitleChanged;

			if (HostedView is IRibbonContextTabProvider ribbonProvider)
			{
				ribbonProvider.ContentChanged += OnHostedViewRibbonContentChanged;
			}

			// The device is read from the hosted view, so hook up after it is initialised.
			HookToDriveEvents();

			IsInitialised = true;
		}

		#endregion

		#region IView members (passed through to the hosted view)

		public event EventHandler TitleChanged;

		public string Title
		{
			get { return HostedView == null ? string.Empty : HostedView.Title; }
		}

		public IViewInfo ViewInfo
		{
			get { return HostedView?.ViewInfo; }
			set
			{
				if (HostedView != null)
				{
					HostedView.ViewInfo = value;
				}
			}
		}

		public IDictionary<string, object> Arguments
		{
			get { return HostedView?.Arguments; }
			set
			{
				if (HostedView != null)
				{
					HostedView.Arguments = value;
				}
			}
		}

		public object AssociatedObject
		{
			get { return HostedView.AssociatedObject; }
			set { HostedView.AssociatedObject = value; }
		}

		public override IDevice ViewDevice
		{
			get { return _hostedView?.ViewDevice; }
			set
			{
				if (_hostedView != null)
				{
					// Unhook first: both hooking methods read ViewDevice through the hosted view.
					UnhookFromDriveEvents();
					_hostedView.ViewDevice = value;
					HookToDriveEvents();
				}
			}
		}

		public override bool IsOpenFor(object associated, IDictionary<string, object> arguments)
		{
			return HostedView != null && HostedView.IsOpenFor(associated, arguments);
		}

		#endregion

		#region Host state shown by the host view

		/// <summary>
		/// Gets a value indicating whether the view shows live drive data (comms-backed values).
		/// </summary>
		public bool IsLiveData
		{
			get { return ViewDevice != null && (ViewDevice.ValueProvider is ICommsValueProvider); }
		}

		public bool IsHostEnabled
		{
			get { return _isHostEnabled; }
			private set
			{
				if (value != _isHostEnabled)
				{
					_isHostEnabled = value;
					RaisePropertyChanged(nameof(IsHostEnabled));
				}
			}
		}

		public HostViewHeaderSize HeaderSize
		{
			get { return ViewInfo is IViewInfo2 viewInfo2 ? viewInfo2.HostViewHeaderSize : HostViewHeaderSize.Normal; }
		}

		public string OverlayText
		{
			get { return _overlayText; }
			private set
			{
				_overlayText = value;
				RaisePropertyChanged(nameof(OverlayText));
			}
		}

		public bool IsOverlayVisible
		{
			get { return _isOverlayVisible; }
			private set
			{
				_isOverlayVisible = value;
				RaisePropertyChanged(nameof(IsOverlayVisible));
			}
		}

		public bool IsCommsFailure
		{
			get { return _isCommsFailure; }
			private set
			{
				if (value != _isCommsFailure)
				{
					_isCommsFailure = value;
					RaisePropertyChanged(nameof(IsCommsFailure));
					UpdateOverlay();
				}
			}
		}

		#endregion

		#region Commit (passed through to the hosted view)

		/// <summary>
		/// True unless the hosted view holds data not yet committed; a view without commit support
		/// counts as committed.
		/// </summary>
		public bool HasDataBeenCommitted
		{
			get
			{
				if (HostedView is ICommitData commitData)
				{
					return !commitData.IsDataModified;
				}

				if (HostedView is IViewDataCommitObject commitObject)
				{
					return commitObject.HasDataBeenCommitted;
				}

				return true;
			}
		}

		public bool CommitButtonVisible
		{
			get
			{
				if (HostedView is ICommitData)
				{
					return true;
				}

				return (HostedView as IViewDataCommitObject)?.CommitButtonVisible ?? false;
			}
		}

		/// <summary>
		/// Created once, on first read, for views that support commit; null otherwise.
		/// </summary>
		public ICommand CommitCommand
		{
			get
			{
				if (_commitCommand == null && (HostedView is ICommitData || HostedView is IViewDataCommitObject))
				{
					_commitCommand = new DelegateCommand(DoCommit, DoCanCommit);
					if (HostedView is ICommitData commitData)
					{
						commitData.DataCommitted += OnHostedViewDataCommitted;
					}
				}

				return _commitCommand;
			}
		}

		public bool IsCommitting
		{
			get { return _isCommitting; }
			private set
			{
				if (value == _isCommitting)
				{
					return;
				}

				_isCommitting = value;

				// As the safety host: the "Done" state stays visible for at least the minimum duration.
				if (value)
				{
					_committedNotificationDelayer = new CommittedNotificationDelayer();
					_committedNotificationDelayer.MinimumDurationElapsed += (o, e) =>
					{
						RaisePropertyChangedForIsCommitting();
						_committedNotificationDelayer = null;
					};
					RaisePropertyChangedForIsCommitting();
				}
				else if (_committedNotificationDelayer != null)
				{
					_committedNotificationDelayer.StartDelay();
				}
				else
				{
					RaisePropertyChangedForIsCommitting();
				}
			}
		}

		// Live data is written to the drive; otherwise the values are saved to the file.
		public string CommitLabel => IsLiveData ? SR.SendToDriveLabel : SR.SaveLabel;

		public string CommitToolTip => IsLiveData ? SR.CommitTooltipWrite : SR.CommitTooltipSave;

		public string CommittingLabel => IsLiveData ? SR.CommitLabelSending : SR.CommitLabelSaving;

		public string CommittingToolTip => IsLiveData ? SR.CommitTooltipDataSent : SR.CommitTooltipDataSaved;

		#endregion

		#region IDelegatingSelectionProvider / IRibbonContextTabProvider members

		public object SelectionProvider
		{
			get { return HostedView; }
		}

		public event EventHandler ContentChanged;

		/// <summary>
		/// The hosted view's ribbon context tabs, or null when it provides none.
		/// </summary>
		public IRibbonContextTabCollection ContextTab
		{
			get { return (HostedView as IRibbonContextTabProvider)?.ContextTab; }
		}

		#endregion

		#region IViewEvents members (forwarded to the hosted view)

		public override void OnViewActivated()
		{
			(HostedView as IViewEvents)?.OnViewActivated();
		}

		public override void OnViewDeactivated()
		{
			(HostedView as IViewEvents)?.OnViewDeactivated();
		}

		/// <summary>
		/// Asks whether to commit data the hosted view has not committed; Cancel keeps the view open
		/// and the hosted view is then not told about the close.
		/// </summary>
		public override void OnViewClosing(ViewClosingEventArgs args)
		{
			if (!HasDataBeenCommitted)
			{
				var result = MessageDialog.Show(string.Format(SR.UnsavedViewMessageText, IsLiveData ? SR.SourceStringConnectedDrive : SR.SourceStringFile, Title),
					SR.UnsavedViewMessageHeader,
					MessageBoxButton.YesNoCancel,
					MessageBoxImage.Asterisk,
					MessageBoxResult.OK, MessageBoxFlags.None);

				if (result == MessageBoxResult.Yes)
				{
					CommitCommand?.Execute(AssociatedObject);
				}
				else if (result == MessageBoxResult.Cancel)
				{
					args.Cancel = true;
				}
			}

			if (!args.Cancel)
			{
				(HostedView as IViewEvents)?.OnViewClosing(args);
			}
		}

		public override void OnViewClosed()
		{
			(HostedView as IViewEvents)?.OnViewClosed();

			// Clear the monitoring for this view while ViewDevice still resolves through the hosted view.
			ViewDevice?.ClearMonitoring(HostedView);

			if (HostedView != null)
			{
				HostedView.TitleChanged -= OnHostedViewTitleChanged;
			}

			UnhookFromDriveEvents();
		}

		public override void Dispose()
		{
			base.Dispose();

			// The hosted view is dropped at the end so that a second Dispose returns here.
			if (HostedView == null)
			{
				return;
			}

			if (HostedView is ICommitData commitData)
			{
				commitData.DataCommitted -= OnHostedViewDataCommitted;
			}

			if (HostedView is IRibbonContextTabProvider ribbonProvider)
			{
				ribbonProvider.ContentChanged -= OnHostedViewRibbonContentChanged;
			}

			HostedView.TitleChanged -= OnHostedViewTitleChanged;
			(HostedView as IDisposable)?.Dispose();
			HostedView = null;
		}

		#endregion

		#region Private methods

		private void DoCommit()
		{
			if (_hostedView is ICommitData commitData)
			{
				IsCommitting = true;
				commitData.CommitData();
			}
			else if (_hostedView is IViewDataCommitObject commitObject)
			{
				commitObject.CommitCommand.Execute(null);
			}
		}

		private bool DoCanCommit()
		{
			if (_hostedView is ICommitData commitData)
			{
				return commitData.CanCommitData && commitData.IsDataModified && !IsCommitting;
			}

			return (_hostedView as IViewDataCommitObject)?.CommitCommand.CanExecute(null) ?? false;
		}

		private void RaisePropertyChangedForIsCommitting()
		{
			RaisePropertyChanged(nameof(IsCommitting));
			if (_commitCommand != null) // avoid invoking to dispatcher on close
			{
				Application.Current.Dispatcher.Invoke(new Action(() => _commitCommand.RaiseCanExecuteChanged()));
			}
		}

		private void OnHostedViewDataCommitted(object sender, CommittedDataEventArgs args)
		{
			IsCommitting = false;
		}

		private void OnHostedViewTitleChanged(object sender, EventArgs e)
		{
			TitleChanged?.Invoke(this, e);
			RaisePropertyChanged(nameof(Title));
		}

		private void OnHostedViewRibbonContentChanged(object sender, EventArgs e)
		{
			ContentChanged?.Invoke(sender, e);
		}

		/// <summary>
		/// Watches the device (and its slots' devices) for mode, region, module, online and
		/// configuration changes; an option follows its parent drive's configuration state.
		/// </summary>
		private void HookToDriveEvents()
		{
			IDevice device = ViewDevice;
			if (device == null || _hookedToDriveEvents)
			{
				return;
			}

			device.PropertyChanged += OnDrivePropertyChanged;
			foreach (ISlot slot in device.Slots)
			{
				slot.PropertyChanged += OnSlotPropertyChanged;
				if (slot.Device != null)
				{
					slot.Device.PropertyChanged += OnDrivePropertyChanged;
				}
			}

			IDevice configurationDevice = device.Classifier.DeviceType == DeviceType.Drive ? device : (device as IOption)?.ParentDrive;
			if (configurationDevice != null)
			{
				configurationDevice.ConfigurationStateChanged += OnDeviceConfigurationStateChanged;
				IsCommsFailure = configurationDevice.ConfigurationState == ConfigurationState.Failed;
			}

			device.OnlineStateChanged += OnDeviceOnlineStateChanged;
			IsHostEnabled = device.OnlineState != OnlineState.Offline;
			UpdateIncompatibleMode(device);

			_hookedToDriveEvents = true;
		}

		private void UnhookFromDriveEvents()
		{
			IDevice device = ViewDevice;
			if (device == null)
			{
				return;
			}

			device.OnlineStateChanged -= OnDeviceOnlineStateChanged;

			IDevice configurationDevice = device.Classifier.DeviceType == DeviceType.Drive ? device : (device as IOption)?.ParentDrive;
			if (configurationDevice != null)
			{
				configurationDevice.ConfigurationStateChanged -= OnDeviceConfigurationStateChanged;
			}

			device.PropertyChanged -= OnDrivePropertyChanged;
			foreach (ISlot slot in device.Slots)
			{
				slot.PropertyChanged -= OnSlotPropertyChanged;
				if (slot.Device != null)
				{
					slot.Device.PropertyChanged -= OnDrivePropertyChanged;
				}
			}

			IsCommsFailure = false;
			_hookedToDriveEvents = false;
		}

		/// <summary>
		/// The view is incompatible when its info lists compatible modes and the device's mode is
		/// not one of them.
		/// </summary>
		private void UpdateIncompatibleMode(IDevice device)
		{
			if (HostedView?.ViewInfo is IDeviceViewInfo deviceViewInfo && deviceViewInfo.CompatibleModes != null && device.Mode != null)
			{
				_incompatibleMode = !deviceViewInfo.CompatibleModes.Contains((DeviceModes) device.Mode.Value);
				UpdateOverlay();
			}
		}

		/// <summary>
		/// Comms loss takes precedence over incompatible mode; each shows only when enabled.
		/// </summary>
		private void UpdateOverlay()
		{
			bool showOverlay = true;
			if (IsCommsFailure && EnableCommsLossOverlay)
			{
				OverlayText = string.Format(SR.CommsLossWarningText, ViewDevice?.DisplayName);
			}
			else if (_incompatibleMode && EnableIncompatibleModeOverlay)
			{
				OverlayText = SR.InvalidModeWarningText;
			}
			else
			{
				showOverlay = false;
			}

			IsOverlayVisible = showOverlay;
		}

		private void OnDrivePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!(HostedView is IDeviceViewEvents deviceViewEvents) || !(sender is IDevice device))
			{
				return;
			}

			if (e.PropertyName == "Mode")
			{
				deviceViewEvents.OnModeChange(device.Mode);
				UpdateIncompatibleMode(device);
			}
			else if (e.PropertyName == "Region")
			{
				deviceViewEvents.OnRegionChange(device.Region);
			}
			else if (e.PropertyName == "CustomMenus")
			{
				// An option reports the mode of its parent drive.
				IDrive parentDrive = device.Type != DeviceType.Drive ? (device as IOption)?.ParentDrive : null;
				deviceViewEvents.OnModeChange(parentDrive != null ? parentDrive.Mode : device.Mode);
			}
		}

		private void OnSlotPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (HostedView is IDeviceViewEvents deviceViewEvents && e.PropertyName == "Device")
			{
				deviceViewEvents.OnSlotModuleChange(((ISlot) sender).Number);
				// A module change can change the hosted view's title.
				OnHostedViewTitleChanged(this, EventArgs.Empty);
			}
		}

		private void OnDeviceOnlineStateChanged(object sender, OnlineState state)
		{
			IsHostEnabled = state != OnlineState.Offline;
			// The online state changes derived properties (IsLiveData, the commit labels).
			RaiseAllPropertiesChanged();
		}

		private void OnDeviceConfigurationStateChanged(ConfigurationState state)
		{
			IsCommsFailure = state == ConfigurationState.Failed;
		}

		#endregion
	}
}
