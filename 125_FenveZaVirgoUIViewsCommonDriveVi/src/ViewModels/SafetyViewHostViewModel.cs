/*
 * Hosts one device view inside a drive view frame. It passes activation, deactivation, closing,
 * closed and dispose calls and title changes through to that view, and exposes save state and a
 * commit command for views implementing ICommitData or IViewDataCommitObject. It subscribes to the
 * device's property, online-state and configuration-state events and turns them into three flags:
 * comms timeout, incompatible device mode, and a mismatch between the view's data mode and the
 * device's online state. UpdateOverlay turns those flags into overlay text and visibility.
 * HostedView must be set before Initialise, and setting ViewDevice unhooks the old device before
 * hooking the new one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.UI;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Common.DriveControls.ViewModels;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using FenveZa.Virgo.UI.Views.Common.DriveViewHost.Strings;
using FenveZa.Virgo.UI.Views.Common.DriveViewHost.Utilities;

namespace FenveZa.Virgo.UI.Views.Common.DriveViewHost.ViewModels
{
	[ExportDriveView("Virgo.UI.Hosts.SafetyViewHost")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	internal partial class SafetyViewHostViewModel : DriveViewModelBase, IViewHost, IView, IViewEvents, IDelegatingSelectionProvider, IRibbonContextTabProvider
	{	[Import]
		ICommandManager _commandManager;
		/// <summary>
		/// Backing field for HostedView, whose setter casts any value to IDeviceView, so assigning
		/// a non-device view throws InvalidCastException while null passes through.
		/// </summary>
		IDeviceView _hostedView;

		ListingViewModel _listingsViewModel = null;
		/// <summary>
		/// Set only when the device's Mode property changes, and read by UpdateOverlay.
		/// </summary>
		private bool _incompatibleMode = false;
		private bool _isHostEnabled = false;
		private bool _isOverlayVisible = false;
		private bool _isCommsFailure = false;
		private string _overlayText = null;
		private bool _isCommitting = false;
		/// <summary>
		/// Stops HookToDeviceEvents from subscribing twice; UnhookFromDeviceEvents resets it so a
		/// later hook can run again.
		/// </summary>
		private bool _hookedToDriveEvents = false;
		/// <summary>
		/// Starts true so no online-state overlay appears before a device is hooked.
		/// </summary>
		private bool _compatibleOnlineStatus = true;
		private DelegateCommand _commitCommand;
		/// <summary>
		/// Non-null from the moment a commit starts until its MinimumDurationElapsed handler has
		/// run.
		/// </summary>
		private CommittedNotificationDelayer _committedNotificationDelayer = null;
		private bool _contextTabsRequested;
		private ObservableCollection<Control> _localToolbarControls;

		private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Overlay shows text over the whole view
		/// </summary>
		public string OverlayText
		{
			get { return _overlayText; }
			private set
			{
				_overlayText = value;
				RaisePropertyChanged("OverlayText");
			}
		}

		public bool IsOverlayVisible
		{
			get { return _isOverlayVisible; }
			private set
			{
				_isOverlayVisible = value;
				RaisePropertyChanged("IsOverlayVisible");
			}
		}

		public bool IsCommsFailure
		{
			get { return _isCommsFailure; }
			private set
			{
				// Skipping unchanged values avoids redundant notifications and overlay
				// recomputation.
				if (value == _isCommsFailure)
				{
					return;
				}

				_isCommsFailure = value;
				RaisePropertyChanged("IsCommsFailure");
				// Comms loss has the highest priority in UpdateOverlay, so the overlay must be
				// recomputed whenever it changes.
				UpdateOverlay();
			}
		}


		/// <summary>
		/// Is the display associated with Offline or Online parameters
		/// Determines if the current view is incompatible
		/// </summary>
		public bool IsCompatibleOnlineState
		{
			get
			{
				return _compatibleOnlineStatus;
			}
			private set
			{
				if (value == _compatibleOnlineStatus)
				{
					return;
				}

				_compatibleOnlineStatus = value;
				RaisePropertyChanged("IsCompatibleOnlineState");
				// Recomputed because an online-state mismatch is the overlay's last fallback case.
				UpdateOverlay();
			}
		}

		/// <summary>
		/// Is this view enabled for use.
		/// </summary>
		public bool IsHostEnabled
		{
			get { return _isHostEnabled; }
			private set
			{
				if (value == _isHostEnabled)
				{
					return;
				}

				_isHostEnabled = value;
				RaisePropertyChanged(nameof(IsHostEnabled));
			}
		}

		public HostViewHeaderSize HeaderSize
		{
			get { return HostViewHeaderSize.Compact; }
		}

		public bool IsCommitting
		{
			get
			{
				return _isCommitting;
			}
			private set
			{
				// Turning on raises the notification at once. Turning off while the delayer still
				// exists only calls StartDelay, and the false notification then comes from the
				// MinimumDurationElapsed handler, so the saving state stays visible for that
				// minimum time.
				if (value != _isCommitting)
				{
					_isCommitting = value;

					if (value)
					{
						_committedNotificationDelayer = new CommittedNotificationDelayer();
						// The handler raises the deferred notification and drops the delayer,
						// which tells a later false assignment to notify directly.
						_committedNotificationDelayer.MinimumDurationElapsed += (o, e) =>
						{
							RaisePropertyChangedForIsCommitting();
							_committedNotificationDelayer = null;
						};
						RaisePropertyChangedForIsCommitting();
					}
					else
					{
						//  set flag to allow some time for "Done" indicator to appear
						if (_committedNotificationDelayer != null)
						{
							_committedNotificationDelayer.StartDelay();
						}
						else
						{
							// The data can be committed so fast that the elapsed time is already greater than Minimum Duration, see RFS 76771
							RaisePropertyChangedForIsCommitting();
						}
					}
				}
			}
		}

		private void RaisePropertyChangedForIsCommitting()
		{
			RaisePropertyChanged(() => IsCommitting);
			if(_commitCommand != null) // avoid invoking to dispatcher on close 
			{
				// Runs synchronously on the application dispatcher so command bindings re-query
				// DoCanCommit, which depends on IsCommitting.
				Application.Current.Dispatcher.Invoke(new Action(() => _commitCommand.RaiseCanExecuteChanged()));
			}
		}

		public bool HasDataBeenCommitted
		{
			get
			{
				// ICommitData is checked first, so a view implementing both interfaces is judged
				// by IsDataModified. A view implementing neither counts as committed, so closing
				// it never prompts.
				if (HostedView is ICommitData)
				{
					return !((ICommitData)HostedView).IsDataModified;
				}
				else if (HostedView is IViewDataCommitObject)
				{
					return (HostedView as IViewDataCommitObject).HasDataBeenCommitted;
				}

				return true;
			}
		}

		public bool CommitButtonVisible
		{
			get
			{
				// ICommitData views always show the button; IViewDataCommitObject views decide for
				// themselves.
				if (HostedView is ICommitData)
				{
					return true;
				}
				else if (HostedView is IViewDataCommitObject)
				{
					return (HostedView as IViewDataCommitObject).CommitButtonVisible;
				}
				return false;
			}
		}

		public ICommand CommitCommand
		{
			get
			{
				// The command is created lazily, and only for committable views, so the getter
				// returns null for other views.
				if(HostedView is IViewDataCommitObject || HostedView is ICommitData)
				{
					if(_commitCommand == null)
					{
						_commitCommand = new DelegateCommand(DoCommit, DoCanCommit);
                        // Subscribed once, when the command is first created; Dispose removes the
                        // same handler.
                        if (HostedView is ICommitData dataCommittableObject)
                        {
                            dataCommittableObject.DataCommitted += OnHostedView_DataCommitted;
                        }
                    }
				}

				return _commitCommand;
			}
		}

		public string CommitLabel
		{
			get { return SR.SaveLabel; }
		}

		public string CommitToolTip
		{
			get { return SR.CommitTooltipSave; }
		}

		public string CommittingLabel
		{
			get { return SR.CommitLabelSaving; }
		}

		public string CommittingToolTip
		{
			get { return SR.CommitTooltipDataSaved; }
		}

		/// <summary>
		/// For ICommitData, commit requires CanCommitData, modified data and no commit already
		/// running. An IViewDataCommitObject defers to its own command's CanExecute.
		/// </summary>
		bool DoCanCommit()
        {
            if (_hostedView is ICommitData commitableData)
            {
                return commitableData.CanCommitData && commitableData.IsDataModified && !IsCommitting;
            }
            else if (_hostedView is IViewDataCommitObject commitableObject)
            {
                return commitableObject.CommitCommand.CanExecute(null);
            }
            else
            {
                return false;
            }
        }

		public string HostId
		{
			get { return "Virgo.UI.Hosts.SafetyViewHost"; }
		}

		public IView HostedView
		{
			get { return _hostedView; }
			set { _hostedView = (IDeviceView)value; }
		}

		public bool EnableCommsLossOverlay { get; set; }
		public bool EnableIncompatibleModeOverlay { get; set; }

        public object AssociatedObject
        {
            // Reads through HostedView without a null check, so HostedView must already be set.
            get { return HostedView.AssociatedObject; }
            set { HostedView.AssociatedObject = value; }
        }

        public object DisplayControl { get; set; }

        public void Initialise()
		{
			// Precondition: HostedView must be assigned before Initialise, or this throws.
			if (HostedView == null)
			{
				throw new NullReferenceException("Hosted View must be set before the host is initialized");
			}

			HostedView.Initialise();
			HostedView.TitleChanged += OnHostedViewTitleChanged;

			if (HostedView is IDeviceView dHostedView)
			{
				if (dHostedView.ViewParameters != null)
				{
					// Subscribed only if ViewParameters exists at this point; Dispose applies the
					// same check when unsubscribing.
					dHostedView.ViewParameters.CollectionChanged += OnHostedView_ViewParametersCollectionChanged;
				}
			}

			// Hooking reads the device's current online state, so IsCompatibleOnlineState and
			// IsHostEnabled are correct before any event arrives.
			HookToDeviceEvents();
            base.IsInitialised = true;
		}

		public string Title
		{
			get
			{
				if (HostedView == null)
				{
					return string.Empty;
				}
				return HostedView.Title;
			}
		}
		public event EventHandler TitleChanged;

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

		public override void OnViewActivated()
		{
			if (HostedView is IViewEvents)
			{
				(HostedView as IViewEvents).OnViewActivated();
			}
		}

        public override void OnViewClosing(ViewClosingEventArgs args)
        {
            // With unsaved data, Yes saves and closes, No closes and discards the changes, and
            // Cancel keeps the view open.
            if (!HasDataBeenCommitted)
            {
                if (args.Reason == ViewClosingReason.CommunicationsSettingsChanged)
                {
                    Logger.Warn("Closing safety view as part of reloading drive.");
                }

                var result = MessageDialog.Show(string.Format(SR.UnsavedViewMessageText, SelectSourceString(), Title),
                    SR.UnsavedViewMessageHeader,
                    MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Asterisk,
                    MessageBoxResult.OK, MessageBoxFlags.None);

                if (result == MessageBoxResult.Yes)
                {
                    // Records whether this method itself took the drive offline, so the drive is
                    // brought back online only in that case.
                    bool dstateFlag = false;

                    var onlineManager = IoC.TryGetInstance<IOnlineManager>();
                    var opt = AssociatedObject as IOption;

                    // When the associated option is online, its drive is taken offline silently
                    // before committing, so the commit happens while offline.
                    if (opt != null && opt.OnlineState == OnlineState.Online)
                    {
                        dstateFlag = true;
                        onlineManager.SetDriveOffline(opt.ParentDrive, DriveOfflineOptions.Silent);
                    }

                    if (CommitCommand != null)
                    {
                        // Executed directly without checking CanExecute, passing the associated
                        // object as the parameter.
                        CommitCommand.Execute(AssociatedObject);
                        if (opt != null && opt.OnlineState == OnlineState.Offline && dstateFlag)
                        {
                            // Reconnects only if the option is now offline and this method
                            // disconnected it, using default mismatch behaviour.
                            onlineManager.SetDriveOnline(opt.ParentDrive, MismatchBehaviour.Default, DriveOnlineOptions.None);
                        }
                    }
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    args.Cancel = true;
                }
            }

            // A cancelled close is not passed to the hosted view, so it only sees closes that will
            // really happen.
            if (!args.Cancel && HostedView is IViewEvents)
            {
                ((IViewEvents)HostedView).OnViewClosing(args);
            }
        }

        private string SelectSourceString()
        {
            return SR.SourceStringFile;
        }


        /// <summary>
        /// Called when the view has been closed.
        /// </summary>
        /// <remarks>
        /// Implement OnViewClosed in the derived class to perform any clean up based on events that indicate that closing has completed.
        ///  You do not need to implement cancel checking in this method.
        /// NOTE: If the clean up needs to occur before the view is closed then the clean up should be performed in the Dispose() method.
        /// </remarks>
        public override void OnViewClosed()
		{
			(HostedView as IViewEvents)?.OnViewClosed();

			// ViewDevice reads through the hosted view, so monitoring is cleared and events are
			// unhooked before Dispose nulls HostedView.
			ViewDevice?.ClearMonitoring(this.HostedView);

			UnhookFromDeviceEvents();
		}

		/// <summary>
		/// Implement Dispose in the derived class to clean up all the resources associated with the view.
		/// </summary>
		public override void Dispose()
		{
			// Removes the handlers added by Initialise and CommitCommand, disposes the hosted view
			// if it is disposable, then drops the reference.
			base.Dispose();
			if (HostedView == null)
			{
				return;
			}
            if (HostedView is ICommitData dataCommittableObject)
            {
                dataCommittableObject.DataCommitted -= OnHostedView_DataCommitted;
            }
			HostedView.TitleChanged -= OnHostedViewTitleChanged;
            if (HostedView is IDeviceView dView)
            {
                if (dView.ViewParameters != null)
                {
                    dView.ViewParameters.CollectionChanged -= OnHostedView_ViewParametersCollectionChanged;
                }
            }

            (HostedView as IDisposable)?.Dispose();
			// After this, ViewDevice returns null, so later UnhookFromDeviceEvents calls return
			// without doing anything.
			HostedView = null;
		}

		public override void OnViewDeactivated()
		{
			if (HostedView is IViewEvents)
			{
				(HostedView as IViewEvents).OnViewDeactivated();
			}
		}

        /// <summary>
        /// Provides the object that is to be the selected object when this view is clicked on.
        /// </summary>
        public object SelectionProvider
        {
            get { return HostedView; }
        }

		public event EventHandler ContentChanged;

		public IRibbonContextTabCollection ContextTab { get { return null; } }

		public override IDevice ViewDevice
		{
			get
			{
				// The device belongs to the hosted view; the host keeps no device of its own.
				return _hostedView != null ? _hostedView.ViewDevice : null;
			}
			set
			{
				if (_hostedView == null)
				{
					return;
				}

				// Order matters here. Unhooking reads the current device, so it must run before
				// the assignment, or the old device's handlers would stay attached. The unhook
				// also clears _hookedToDriveEvents so the rehook proceeds.
				UnhookFromDeviceEvents();

				_hostedView.ViewDevice = value;

				HookToDeviceEvents();
			}
		}

		public override bool IsOpenFor(object assocaitedObject, IDictionary<string, object> arguments)
		{
			// Without a hosted view, the host is never open for any object.
			return HostedView != null && HostedView.IsOpenFor(assocaitedObject, arguments);
		}

		/// <summary>
		/// Priority order: comms loss (if enabled), then incompatible mode (if enabled), then
		/// online-state mismatch. For example, with a comms failure but EnableCommsLossOverlay
		/// false, and an incompatible mode with its overlay enabled, the invalid-mode text is
		/// shown.
		/// </summary>
		private void UpdateOverlay()
		{
			var shouldShowOverlay = true;

			if (IsCommsFailure && EnableCommsLossOverlay)
			{
				OverlayText = SR.CommsLossWarningText;
			}
			else if (_incompatibleMode && EnableIncompatibleModeOverlay)
			{
				OverlayText = SR.InvalidModeWarningText;
			}
			else if (IsCompatibleOnlineState)
			{
				shouldShowOverlay = false;
			}
			else
			{
				// Reached only on a mismatch. An offline device gets InvalidOnlineState text and
				// an online one gets InvalidOfflineState text. Any other state keeps the previous
				// text but still shows the overlay.
				switch (ViewDevice.OnlineState)
				{
					case OnlineState.Offline:
						OverlayText = SR.InvalidOnlineState;
						break;
					case OnlineState.Online:
						OverlayText = SR.InvalidOfflineState;
						break;
				}
			}
			IsOverlayVisible = shouldShowOverlay;
		}

		private void HookToDeviceEvents()
		{
			var device = ViewDevice;

			// Returns early with no device, or when already hooked, so handlers are never attached
			// twice.
			if (device == null || _hookedToDriveEvents)
			{ return; }

			device.PropertyChanged += OnDevicePropertyChanged;
            device.ConfigurationStateChanged += OnDeviceConfigurationStateChanged;
            device.OnlineStateChanged += OnDeviceOnlineStateChanged;
            IsCompatibleOnlineState = IsViewDataModeValidForDrive();
            IsHostEnabled = device.OnlineState != OnlineState.Unknown;
            _hookedToDriveEvents = true;
		}

		private void UnhookFromDeviceEvents()
		{
			// Unhooks from whatever device is current, so callers must call this before the device
			// changes.
			IDevice device = ViewDevice;
			if (device == null)
			{
				return;
			}

			device.PropertyChanged -= OnDevicePropertyChanged;
            device.OnlineStateChanged -= OnDeviceOnlineStateChanged;
            device.ConfigurationStateChanged -= OnDeviceConfigurationStateChanged;
            _hookedToDriveEvents = false;
		}

        private bool IsViewDataModeValidForDrive()
        {
            var device = ViewDevice;
            if (device == null)
            {
                return false;
            }

            return IsViewDataModeValidForOnlineState(device.OnlineState);
        }

        /// <summary>
        /// Unknown always counts as valid. An offline device with a view in Online data mode is
        /// invalid, and so is an online device with a view in Offline mode. A view whose ViewInfo
        /// is not IDeviceViewInfo is invalid in any known state, and any state other than Offline,
        /// Online and Unknown stays invalid.
        /// </summary>
        private bool IsViewDataModeValidForOnlineState(OnlineState state)
        {
            if (state == OnlineState.Unknown)
            {
                return true;
            }

            bool isInvalidState = true;
            // Dereferences HostedView, so this requires a hosted view.
            if (HostedView.ViewInfo is IDeviceViewInfo deviceViewInfo)
            {
                switch (state)
                {
                    case OnlineState.Offline:
                        isInvalidState = deviceViewInfo.DataMode == ViewDataMode.Online;
                        break;
                    case OnlineState.Online:
                        isInvalidState = deviceViewInfo.DataMode == ViewDataMode.Offline;
                        break;
                }
            }
            return !isInvalidState;
        }

        private void OnHostedViewTitleChanged(object sender, EventArgs e)
		{
			if (TitleChanged != null)
			{
				// Re-raised with the host as sender, then Title is notified for bindings on the
				// host.
				TitleChanged.Invoke(this, e);
			}
			RaisePropertyChanged("Title");
		}

		private void OnHostedView_DataCommitted(object sender, CommittedDataEventArgs args)
		{
			IsCommitting = false;
		}

		private void OnHostedView_ViewParametersCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			// Notifies ListingViewModel only while the field is still null, so bindings re-read
			// the listing after the view's parameters change.
			if (_listingsViewModel == null)
			{
				RaisePropertyChanged("ListingViewModel");
			}
		}

		private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var dView = HostedView as IDeviceViewEvents;
			// Without IDeviceViewEvents on the hosted view, mode changes are ignored, including
			// the incompatible-mode overlay update.
			if (dView == null)
			{
				return;
			}

			var device = sender as IDevice;

			if (device == null)
			{
				return;
			}

			// Only the "Mode" property is handled; all other property changes are ignored.
			if (e.PropertyName == "Mode")
			{
				dView.OnModeChange(device.Mode);

				// For example, if the device's current mode is missing from CompatibleModes,
				// _incompatibleMode becomes true and the overlay may show the invalid-mode text.
				if (HostedView.ViewInfo is IDeviceViewInfo cView)
				{
					// _incompatibleMode is updated here and the overlay is refreshed for the new mode.
					_incompatibleMode = !cView.CompatibleModes.Contains((DeviceModes)device.Mode.Value);
					UpdateOverlay();
				}
			}
		}

		private void OnDeviceOnlineStateChanged(object sender, OnlineState state)
        {
			// Uses the state from the event argument rather than rereading the device, then
			// refreshes every binding, including the commit state.
			IsCompatibleOnlineState = IsViewDataModeValidForOnlineState(state);
            IsHostEnabled = state != OnlineState.Unknown;
            RaiseAllPropertiesChanged();
		}

		private void OnDeviceConfigurationStateChanged(ConfigurationState state)
		{
			// A timeout sets the comms failure flag. Any other configuration state clears it, but
			// only if it was set.
			if (state == ConfigurationState.TimedOut)
			{
				IsCommsFailure = true;
			}
			else if (_isCommsFailure)
			{
				IsCommsFailure = false;
			}
		}
	}
}
