using System.Collections.Generic;
using System.Linq;

using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.TripLogView.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.ViewInfo
{
	/// <summary>
	/// An class to represent the Trip Log View.
	/// </summary>
	public partial class TripLogViewInfo
	{
		/// <summary>
		/// Gets a value indicating whether multiple instances of view of this type
		/// can be opened, (NOT ACTIVATED!  Simply opened).  E.g. Diagnostics
		/// views should only be opened once, Monitoring Views can be opened
		/// more than once - true value.
		/// </summary>
		public bool AllowMultipleOpen
		{
			get
			{
				// Only one instance of this view may be open at a time.
				return false;
			}
		}

		/// <summary>
		/// Gets a description of the view functionality.  This description will be
		/// made available to the user when a plugin provider is loaded or viewed.
		/// </summary>
		public string Description
		{
			get
			{
				return SR.TriplogViewToolTip;
			}
		}

		/// <summary>
		/// Gets the name of the Provider that manages this view.
		/// </summary>
		public string ProviderName
		{
			get
			{
				// This name must match the provider that loads MEF views, or the view will not be
				// found.
				return "MEFViewProvider";
			}
		}

		/// <summary>
		/// Gets a value indicating whether IsActive will be called
		/// automatically upon loading of the associated Activity.  This allows apps to
		/// specify which Views will automatically be set to IsActive = true during a reboot
		/// process (i.e. opened after an app shutdown has occurred).
		/// Typically used for configuration views that are specific to a monitoring view
        /// or to aid in user navigation.
		/// </summary>
		public ViewStartup StartupOption
		{
			get
			{
				// The view is never reopened automatically after a restart.
				return ViewStartup.Never;
			}
		}

		/// <summary>
		/// Gets a unique identifier for the View.
		/// </summary>
		public string ViewId
		{
			get
			{
				// This id must equal the MEF contract name exported by TripLogViewModel, which is
				// how the view model is located.
				return "Virgo.UI.Views.GT8.TripLogView";
			}
		}

		/// <summary>
		/// Gets the text for the user to display if the view is disabled.
		/// Note that this text is per session rather than global, since views may change from enabled to disabled according to changing connection status.
		/// </summary>
		public string DisabledText
		{
			get { return this._disabledText; }
			set
			{
				this._disabledText = value;
				// Raises a change notification because the text can change during a session as the
				// connection status changes.
				this.RaisePropertyChanged("DisabledText");
			}
		}

		/// <summary>
		/// Gets the mode in which the view obtains its data.
		/// </summary>
		public ViewDataMode DataMode
		{
			get
			{
				// The view needs live comms data, not offline data.
				return ViewDataMode.LiveCommsDevice;
			}
		}

		/// <summary>
		/// Gets the device modes with which the view is compatible
		/// </summary>
		public IEnumerable<DeviceModes> CompatibleModes
		{
			get
			{
				return new List<DeviceModes> { DeviceModes.All };
			}
		}

		/// <summary>
		/// Gets whether the view is applicable for the specified device.
		/// </summary>
		/// <param name="device">The device to check for suitability.</param>
		/// <returns>Whether the view is applicable for the specified device.</returns>
		public bool IsViewApplicableForDevice(IDevice device)
		{
			// Only Unidrive and Commander devices get this view; any other classifier hides it.
			return device.Classifier.IsOneOf(Products.Unidrive) ||
				   device.Classifier.IsOneOf(Products.Commander);
		}
	}
}
