/*
 * Tracks what is fitted in an option slot and which firmware version it reports.
 * ConnectedSlotClassifier watches parameter 1 of the slot's setup menu, resolves the option id to
 * a classifier through the device database, and raises ClassifierChanged whenever the resolved
 * classifier differs. ConnectedSlotFirmware holds an inner firmware monitor and swaps between the
 * applications and standard variants whenever HasAppsOption changes. It forwards relevance checks
 * and updates to the inner monitor and copies its FirmwareVersion back.
 */
using System;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Events;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices.Database;
using NLog;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties
{
	/// <summary>
	/// Monitors the fitted classifier in the device option slot.
	/// </summary>
	/// <remarks>This class only checks the fitted classifier - it does not check for the <i>existence</i> of a device option.</remarks>
	internal class ConnectedSlotClassifier : SimpleMonitoredProperty
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private IClassifier _classifier;

		public ConnectedSlotClassifier(int setupMenuNumber, int slotNumber)
		{
			// Parameter 1 of the setup menu carries the option id that identifies the fitted
			// module.
			this.MonitoredParameterNumber = new ParameterNumber(setupMenuNumber, 1);
			this.SlotNumber = slotNumber;
		}

		internal event EventHandler<ClassifierChangedEventArgs> ClassifierChanged;

		public int SlotNumber { get; }

		public IClassifier Classifier
		{
			get
			{
				return this._classifier;
			}

			private set
			{
				// The event fires only on an actual change, judged by object.Equals, so repeated
				// identical updates stay silent; setting null after a classifier also raises it.
				if (!Equals(this._classifier, value))
				{
					this._classifier = value;
					ClassifierChanged?.Invoke(this, new ClassifierChangedEventArgs(value));
				}
			}
		}

		public override void Update(PValue newValue)
		{
			base.Update(newValue);
			int optionId = newValue.AsInt;

			// A zero or negative id clears the classifier; the value's Status is logged instead.
			if (optionId > 0)
			{
				this.Classifier = this.FindSlotClassifier(optionId);
				Logger.Debug(string.Format("Initialised slot {0} with optionid {1}, classifier '{2}'.", this.SlotNumber, optionId, this.Classifier?.DeviceName));
			}
			else
			{
				this.Classifier = null;
				Logger.Debug(string.Format("Initialised slot {0} as null with status {1}", this.SlotNumber, newValue.Status));
			}
		}

		private IClassifier FindSlotClassifier(int optionId)
		{
			// Integer division truncates the id to its hundreds, for example 65844 becomes 65800,
			// and both ids are passed to the database query.
			int partNumber = optionId / 100 * 100;

			IDeviceDatabase deviceDatabase = IoC.TryGetInstance<IDeviceDatabase>();
			// Gives null when no device database is registered with the container.
			return deviceDatabase?.IsProductDerivativeSupported(optionId, partNumber);
		}
	}

	/// <summary>
	/// Monitors the applications firmware version in an optionside module in the option slot.
	/// </summary>
	internal class ConnectedSlotAppsMajorFirmware : SimpleMonitoredProperty
	{
		public ConnectedSlotAppsMajorFirmware(int setupMenuNumber)
		{
			// Parameter 2 is the 'Major' version number only - without the minor version.
			this.MonitoredParameterNumber = new ParameterNumber(setupMenuNumber, 2);
		}
	}

	/// <summary>
	/// Monitors the firmware version in the option slot.
	/// </summary>
	internal class ConnectedSlotFirmware : IMonitoredProperty
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private readonly int _setupMenuNumber;

		private IMonitoredSlotFirmware _innerConnectedSlotFirmware;

		private IValueMonitor _valueMonitor;

		/// <summary>
		/// Nullable so that the first assignment, even to false, counts as a change and creates the
		/// inner monitor.
		/// </summary>
		private bool? _hasAppsOption;

		public ConnectedSlotFirmware(int setupMenuNumber, int slotNumber)
		{
			this._setupMenuNumber = setupMenuNumber;
			this.SlotNumber = slotNumber;
		}

		public int SlotNumber { get; }

		public bool HasAppsOption
		{
			get
			{
				// Unset is reported as false.
				return this._hasAppsOption == true;
			}

			set
			{
				if (this._hasAppsOption != value)
				{
					Logger.Trace(string.Format("Changing SI-Applications status to {0} for slot {1}.", value, this.SlotNumber));

					// Remember the new setting
					this._hasAppsOption = value;

					// Reinstate this monitored property with the correct internal methods
					this._innerConnectedSlotFirmware?.RemoveMonitors(this._valueMonitor);

					if (value)
					{
						this._innerConnectedSlotFirmware = new ConnectedSlotAppsFirmware(this._setupMenuNumber);
					}
					else
					{
						this._innerConnectedSlotFirmware = new ConnectedSlotStandardFirmware(this._setupMenuNumber);
					}

					// The replacement uses the value monitor stored by Initialise, so Initialise
					// is expected to run before HasAppsOption is set.
					this._innerConnectedSlotFirmware.Initialise(this._valueMonitor);
				}
			}
		}

		public int FirmwareVersion { get; private set; }

		public void Initialise(IValueMonitor valueMonitor)
		{
			this._valueMonitor = valueMonitor;
		}

		public bool DetermineRelevance(ParameterNumber parameterNumber)
		{
			// Always false until HasAppsOption has been set at least once, because no inner
			// monitor exists before then.
			return this._innerConnectedSlotFirmware != null && this._innerConnectedSlotFirmware.DetermineRelevance(parameterNumber);
		}

		public void Update(ParameterNumber parameterNumber, PValue newValue)
		{
			if (this._innerConnectedSlotFirmware != null)
			{
				// FirmwareVersion is copied from the inner monitor after each forwarded update and
				// otherwise keeps its last value.
				this._innerConnectedSlotFirmware.Update(parameterNumber, newValue);
				var monitor = this._innerConnectedSlotFirmware;
				if (monitor != null)
				{
					this.FirmwareVersion = monitor.FirmwareVersion;
				}
			}
		}

		public void RemoveMonitors(IValueMonitor valueMonitor)
		{
			this._innerConnectedSlotFirmware?.RemoveMonitors(valueMonitor);
		}
	}
}
