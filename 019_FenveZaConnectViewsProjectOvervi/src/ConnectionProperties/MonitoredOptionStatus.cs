/*
 * Decides, for one option slot, which parameter to watch to describe the fitted module, and
 * converts that parameter's value into a DeviceStatus caption, tooltip and image.
 * ConnectedOptionStatus is the slot-level entry point. Initialise stores the value monitor.
 * Refresh inspects the fitted device and swaps in a safety, applications, Interbus or standard
 * status monitor. Update forwards parameter changes to that monitor and copies its OptionStatus.
 * The applications monitor combines a CT-Net diagnostic and a node address sub-property and reads
 * both after every update; the other monitors map a single integer code.
 */
using System;
using System.Linq;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties
{
	/// <summary>
	/// Monitors the state of an 'applications option' module.
	/// </summary>
	/// <remarks>
	/// This class checks the operation of 'CT-Net' in advance of sending back the combined result.
	/// </remarks>
	internal class MonitoredOptionStatusApps : CompoundMonitoredProperty, IMonitoredOptionStatus
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Node-address value that selects the CT-Net-disabled status, whatever the diagnostic code
		/// says.
		/// </summary>
		private const int CtNetDisabled = 0;

		private readonly MonitoredOptionStatusAppsNetDiag _netDiagProperty;

		private readonly MonitoredOptionStatusAppsNodeAddress _nodeAddressProperty;

		public MonitoredOptionStatusApps(int setupMenuNumber)
		{
			this._netDiagProperty = new MonitoredOptionStatusAppsNetDiag(setupMenuNumber);
			this._nodeAddressProperty = new MonitoredOptionStatusAppsNodeAddress(setupMenuNumber);
			// Both sub-properties are handed to the compound base, which receives the updates that
			// the override below passes on before reading their values.
			this.SimpleMonitoredProperties = new SimpleMonitoredProperty[] { this._nodeAddressProperty, this._netDiagProperty };
		}

		/// <summary>
		/// Gets the current state of the module.
		/// </summary>
		public DeviceStatus OptionStatus { get; private set; }

		public override void Update(ParameterNumber parameterNumber, PValue newValue)
		{
			// The base update runs first so that both sub-properties hold the new value before the
			// status is derived from them.
			base.Update(parameterNumber, newValue);

			var currentValue = this._netDiagProperty.MonitoredValue;
			int statusCode = currentValue.AsInt;

			string s = null;
			string tt = null;
			string img = null;
			try
			{
				if (this._netDiagProperty != null
					&& this._nodeAddressProperty != null)
				{
					// A node address of 0 takes the disabled branch, so a diagnostic code is only
					// interpreted when the node has an address.
					if (this._nodeAddressProperty.MonitoredValue.AsInt != CtNetDisabled)
					{
						// Negative codes are distinct fault or reconfiguration states and 0 means
						// no data; any positive code, for example 5, falls to the OK status.
						switch (statusCode)
						{
							case -3:
								s = SR.AppsStateForcedReconfig;
								tt = SR.AppsStateForcedReconfig_ToolTip;
								img = "AppsStateForcedReconfig.png";
								break;
							case -2:
								s = SR.AppsStateInitError;
								tt = SR.AppsStateInitError_ToolTip;
								img = "AppsStateInitError.png";
								break;
							case -1:
								s = SR.AppsStateDetectedReconfig;
								tt = SR.AppsStateDetectedReconfig_ToolTip;
								img = "AppsStateDetectedReconfig.png";
								break;
							case 0:
								s = SR.AppsStateNoData;
								tt = SR.AppsStateNoData_ToolTip;
								img = "AppsStateNoData.png";
								break;
							default:
								s = SR.AppsStateOk;
								tt = SR.AppsStateOk_ToolTip;
								img = "AppsStateOk.png";
								break;
						}
					}
					else
					{
						s = SR.AppsStateCTNetDisabled;
						tt = SR.AppsStateCTNetDisabled_ToolTip;
						img = "AppsStateCTNetDisabled.png";
					}
				}
			}
			catch (Exception ex)
			{
				// Only a warning is logged; s, tt and img keep whatever they held when the
				// exception occurred, so OptionStatus may end up with null fields.
				Logger.Warn("Failed to get applications module status: " + ex.Message + ".");
			}

			// OptionStatus is replaced on every update, even when the inputs have not changed.
			this.OptionStatus = new DeviceStatus
			{
				Caption = s,
				ToolTip = tt,
				ImageFilename = img
			};
		}
	}

	/// <summary>
	/// Monitors an option module.
	/// </summary>
	/// <remarks>
	/// If this class finds a module in the specifed slot that is not a recognised module type, then the option status uses a image.
	/// </remarks>
	internal class ConnectedOptionStatus : IMonitoredProperty
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private readonly int _setupMenuNumber;

		/// <summary>
		/// Stored by Initialise and passed to whichever inner monitor Refresh creates, so
		/// Initialise is expected to run before Refresh.
		/// </summary>
		private IValueMonitor _valueMonitor;

		/// <summary>
		/// Null when no supported status parameter was found; relevance checks then return false
		/// and updates are ignored.
		/// </summary>
		private IMonitoredOptionStatus _monitoredOptionStatus;

		public ConnectedOptionStatus(int setupMenuNumber, int slotNumber)
		{
			this._setupMenuNumber = setupMenuNumber;
			this.SlotNumber = slotNumber;
		}

		/// <summary>
		/// Gets the slot number.
		/// </summary>
		/// <value>The number of the device option slot.</value>
		public int SlotNumber { get; }

		/// <summary>
		/// Gets the current state of the module.
		/// </summary>
		public DeviceStatus OptionStatus { get; private set; }

		public void Initialise(IValueMonitor valueMonitor)
		{
			this._valueMonitor = valueMonitor;
		}

		public bool DetermineRelevance(ParameterNumber parameterNumber)
		{
			return this._monitoredOptionStatus != null && this._monitoredOptionStatus.DetermineRelevance(parameterNumber);
		}

		/// <summary>
		/// Updates are forwarded only while an inner monitor exists, and its resulting OptionStatus
		/// is copied up to the slot.
		/// </summary>
		public void Update(ParameterNumber parameterNumber, PValue newValue)
		{
			if (this._monitoredOptionStatus != null)
			{
				this._monitoredOptionStatus.Update(parameterNumber, newValue);
				var monitor = this._monitoredOptionStatus;
				if (monitor != null)
				{
					this.OptionStatus = monitor.OptionStatus;
				}
			}
		}

		/// <summary>
		/// Rebuilds the inner monitor from the fitted device's SetUp menu. In every branch the
		/// chosen parameter must exist and be visible; otherwise the slot falls back to the "none"
		/// status.
		/// </summary>
		public void Refresh(IDevice basicOption)
		{
			IMonitoredOptionStatus newMonitor = null;

			if (basicOption != null)
			{
				var menu = basicOption.Menu("SetUp");

				// Family 500 is checked before the classifier lists, so such a device is only ever
				// given the safety monitor.
				if (basicOption.Classifier.Family.Value == 500)
				{
					// Determine the correct focus of status, based on the presence of particular parameters
					var safetyStatusParameter = menu?.Parameter("SafetyStatus");
					if (safetyStatusParameter != null
						&& safetyStatusParameter.Visible)
					{
						newMonitor = new MonitoredOptionStatusSafety(this._setupMenuNumber, safetyStatusParameter);
					}
				}
				else if (Products.IsOneOf(basicOption.Classifier, new int[] { 65840, 65844 }))
				{
					var netDiagParam = menu?.Parameter("OpAppCtnetDiagParam");
					var nodeAddressParam = menu?.Parameter("OpAppCtnetAddress");

					// The applications monitor needs both the diagnostic and the node-address
					// parameters to be visible; one alone is not enough.
					if (netDiagParam != null
						&& netDiagParam.Visible
						&& nodeAddressParam != null
						&& nodeAddressParam.Visible)
					{
						newMonitor = new MonitoredOptionStatusApps(this._setupMenuNumber);
					}
				}
				else if (Products.IsOneOf(basicOption.Classifier, new int[] { 65940, 65950 }))
				{
					var statusParam = menu?.Parameter("InterbusStatus");
					if (statusParam != null
						&& statusParam.Visible)
					{
						newMonitor = new MonitoredOptionStatusInterbus(this._setupMenuNumber, statusParam);
					}
				}
				else
				{
					// Other devices use ModuleStatus, but only when that parameter is number 6 in
					// its menu.
					var statusParam = menu?.Parameter("ModuleStatus");
					if (statusParam != null
						&& statusParam.Visible
						&& statusParam.Number == 6)
					{
						newMonitor = new MonitoredOptionStatusStandard(this._setupMenuNumber, statusParam);
					}
				}
			}

			// A fresh monitor is built on each refresh, so any existing monitor has its
			// value-monitor registrations removed before it is replaced.
			if (!object.ReferenceEquals(newMonitor, this._monitoredOptionStatus))
			{
				this._monitoredOptionStatus?.RemoveMonitors(this._valueMonitor);
			}

			if (newMonitor == null)
			{
				Logger.Debug(string.Format("Defined slot {0} to omit monitoring", this.SlotNumber));
				// With no monitor, a fixed "none" status is shown at once, because no further
				// updates will arrive to set it.
				this.OptionStatus = new DeviceStatus
				{
					Caption = SR.OptionStatus_None,
					ToolTip = SR.OptionStatus_None_ToolTip,
					ImageFilename = "OptionStateNone.png"
				};
			}
			else
			{
				Logger.Debug(string.Format("Defined slot {0} to monitor parameter using {1}.", this.SlotNumber, newMonitor.GetType().Name));

				// The new monitor registers with the stored value monitor; OptionStatus keeps its
				// previous value until the next Update arrives.
				newMonitor.Initialise(this._valueMonitor);
			}

			this._monitoredOptionStatus = newMonitor;
		}

		public void RemoveMonitors(IValueMonitor valueMonitor)
		{
			this._monitoredOptionStatus?.RemoveMonitors(valueMonitor);
		}
	}

	/// <summary>
	/// Monitors the state of an 'interbus' module.
	/// </summary>
	internal class MonitoredOptionStatusInterbus : MonitoredOptionStatusBase
	{
		public MonitoredOptionStatusInterbus(int setupMenuNumber, IParameter monitoredParameter)
			: base(setupMenuNumber, monitoredParameter)
		{
		}

		/// <summary>
		/// Maps the Interbus status code: -3 to -1 are separate fault or initialisation states, 0
		/// is no data, and any other value (for example 1 or 7) is OK.
		/// </summary>
		internal override DeviceStatus CreateOptionStatus()
		{
			var currentValue = this.MonitoredValue;
			string s, tt, img;
			switch (currentValue.AsInt)
			{
				case -3:
					s = SR.InterbusStateConfigError;
					tt = SR.InterbusStateConfigError_ToolTip;
					img = "InterbusStateConfigError.png";
					break;
				case -2:
					s = SR.InterbusStateHardwareFailure;
					tt = SR.InterbusStateHardwareFailure_ToolTip;
					img = "InterbusStateHardwareFailure.png";
					break;
				case -1:
					s = SR.InterbusStateInitialised;
					tt = SR.InterbusStateInitialised_ToolTip;
					img = "InterbusStateInitialised.png";
					break;
				case 0:
					s = SR.InterbusStateNoData;
					tt = SR.InterbusStateNoData_ToolTip;
					img = "InterbusStateNoData.png";
					break;
				default:
					s = SR.InterbusStateOk;
					tt = SR.InterbusStateOk_ToolTip;
					img = "InterbusStateOk.png";
					break;
			}

			return new DeviceStatus
			{
				Caption = s,
				ToolTip = tt,
				ImageFilename = img
			};
		}
	}

	/// <summary>
	/// Monitors the state of a 'safety' module.
	/// </summary>
	/// <remarks>
	/// Although many of the strings are semantically similar to those in <see cref="MonitoredOptionStatusStandard"/>, 
	/// they are not identical.
	/// The module codes do not align either.
	/// </remarks>
	internal class MonitoredOptionStatusSafety : MonitoredOptionStatusBase
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private readonly IEnum[] _mnemonicCaptionList;

		private readonly IEnum[] _mnemonicToolTipList;

		public MonitoredOptionStatusSafety(int setupMenuNumber, IParameter monitoredParameter)
			: base(setupMenuNumber, monitoredParameter)
		{
			// Mnemonic lists are loaded once; captions and tooltips come from the module's own
			// enumeration rather than fixed strings.
			this._mnemonicCaptionList = GetMnemonicCaptions(monitoredParameter, setupMenuNumber);
			this._mnemonicToolTipList = GetMnemonicToolTips(monitoredParameter, setupMenuNumber);
		}

		internal override DeviceStatus CreateOptionStatus()
		{
			var currentValue = this.MonitoredValue;
			int statusCode = currentValue.AsInt;
			var mnemonic = this._mnemonicCaptionList?.FirstOrDefault(mc => mc.Value == statusCode);
			// Caption falls back to the number, so an unmapped code such as 9 still shows "9"
			// alongside the unknown-state image.
			string caption = mnemonic != null ? mnemonic.Name : statusCode.ToString();

			var toolTipMnemonic = this._mnemonicToolTipList?.FirstOrDefault(mc => mc.Value == statusCode);
			var toolTip = toolTipMnemonic?.Name;

			string imageFilename;
			switch (statusCode)
			{
				case 0: // failure
					imageFilename = "SafetyStateFailure.png";
					break;
				case 1: // standby
					imageFilename = "SafetyStateStandby.png";
					break;
				case 2: // executing
					imageFilename = "SafetyStateExecuting.png";
					break;
				case 3: // download
					imageFilename = "SafetyStateDownload.png";
					break;
				case 4: // test comms on
					imageFilename = "SafetyStateTestCommOn.png";
					break;
				case 5: // test comms off
					imageFilename = "SafetyStateTestCommOff.png";
					break;
				// Codes outside 0 to 5 log a warning naming the parameter and use the generic
				// unknown image.
				default:
					Logger.Warn(string.Format("Parameter {0} has unexpected value {1}.", this.MonitoredParameterNumber, statusCode));
					imageFilename = "OptionStateUnknown.png";
					break;
			}

			return new DeviceStatus
			{
				Caption = caption,
				ToolTip = toolTip,
				ImageFilename = imageFilename
			};
		}
	}

	/// <summary>
	/// Monitors the state of a 'standard' module type.
	/// </summary>
	internal class MonitoredOptionStatusStandard : MonitoredOptionStatusBase
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private readonly IEnum[] _mnemonicCaptionList;

		private readonly IEnum[] _mnemonicToolTipList;

		public MonitoredOptionStatusStandard(int setupMenuNumber, IParameter monitoredParameter)
			: base(setupMenuNumber, monitoredParameter)
		{
			this._mnemonicCaptionList = GetMnemonicCaptions(monitoredParameter, setupMenuNumber);
			this._mnemonicToolTipList = GetMnemonicToolTips(monitoredParameter, setupMenuNumber);
		}

		/// <summary>
		/// Same lookup pattern as the safety monitor, but the image table covers codes -2 to 3, and
		/// other codes log a warning and use the unknown image.
		/// </summary>
		internal override DeviceStatus CreateOptionStatus()
		{
			var currentValue = this.MonitoredValue;
			int statusCode = currentValue.AsInt;
			var mnemonic = this._mnemonicCaptionList?.FirstOrDefault(mc => mc.Value == statusCode);
			string caption = mnemonic != null ? mnemonic.Name : statusCode.ToString();

			var toolTipMnemonic = this._mnemonicToolTipList?.FirstOrDefault(mc => mc.Value == statusCode);
			var toolTip = toolTipMnemonic?.ToString();

			string imageFilename;
			switch (statusCode)
			{
				case -2: // bootloader update
					imageFilename = "OptionStateBootloaderUpdate.png";
					break;
				case -1: // bootloader idle
					imageFilename = "OptionStateBootloaderIdle.png";
					break;
				case 0: // initialising
					imageFilename = "OptionStateInitialising.png";
					break;
				case 1: // OK
					imageFilename = "OptionStateOk.png";
					break;
				case 2: // configuration
					imageFilename = "OptionStateConfig.png";
					break;
				case 3: // failure
					imageFilename = "OptionStateError.png";
					break;
				default:
					Logger.Warn(string.Format("Parameter {0} has unexpected value {1}.", this.MonitoredParameterNumber, statusCode));
					imageFilename = "OptionStateUnknown.png";
					break;
			}

			return new DeviceStatus
			{
				Caption = caption,
				ToolTip = toolTip,
				ImageFilename = imageFilename
			};
		}
	}
}
