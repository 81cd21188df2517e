using System;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Identification;
using FenveZa.Transfers;
using FenveZa.Devices.Implementation;

namespace FenveZa.Services.Database.MarvinDeviceData
{
	/// <summary>
	/// Represents an instance of a drive device that is plugged in to the target device.
	/// </summary>
	internal class Option : Device, IOption
	{
		/// <summary>
		/// Macro names handed to the base device as this option's ride-through macros.
		/// </summary>
		protected override string[] DefaultRideThroughMacros { get { return new[] { "DhcpEnable", "IpAddress", "SubnetMask", "DfltGateway", "PriDns", "SecDns", "ProtocolModeSelect" }; } }

		#region IDrive Members

		/// <summary>
		/// Wraps a configured option device for a parent device; throws on a null argument or a
		/// classifier that is not an option type.
		/// </summary>
		public Option(Device parent, IDevice option)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			if (option == null)
			{
				throw new ArgumentNullException("option");
			}

			// NOTE: the classifier on an offline option is null, but it can be checked on the IDevice type which cannot be constructed for offline
			if (option.Classifier == null || option.Classifier.DeviceType != DeviceType.Option)
			{
				throw new ArgumentException("option must specify a configured option device.");
			}

			// A parent that is not a Drive gives a null ParentDrive, so IsInternal is false and
			// Refresh(true) only requeries this option.
			ParentDrive = parent as Drive;

			// Copy in a connection settings object in so we can do a deep copy of it on a build
			// SlotNumber needs to be updated later
			Settings = new ConnectionSettings(parent.Settings, null);

			SetDevice(option);
			IsHidden = false;
		}

		#endregion

		#region Properties.

		public IDrive ParentDrive { get; private set; }

		public bool IsHidden { get; private set; }

		public bool IsInternal
		{
			get
			{
				if (ParentDrive == null)
				{
					return false;
				}

				return ParentDrive.Slot(SlotNumber).SlotType == FenveZa.Slots.SlotType.Internal;
			}
		}

		#endregion

		#region Public methods.

		public void Refresh(bool all)
		{
			if (all && ParentDrive != null)
			{
				ParentDrive.Refresh(true);
			}
			else
			{
				(ValueProvider as ICommsNodeIdentification)?.RequeryIdentity(out _);
				RaisePropertyChanged(nameof(SerialNumber));
				RaisePropertyChanged(nameof(FirmwareVersion));
			}
		}

		#endregion

		public ConnectionSettings ConnectionSettings
		{
			get { return Settings; }
			// Copies into the existing settings object, so references to it stay valid.
			set { Settings.Copy(value); }
		}

		public override ITransferJob GetTransferJob(TransferDirection direction)
		{
			return null;
		}

		public override string DisplayNameWithAddress
		{
			get { return DisplayName; }
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		public override void Dispose()
		{
			ParentDrive = null;
			_parent = null;
			base.Dispose();
		}

		public IOption OfflineOption
		{
			get
			{
				// An offline option is its own offline counterpart.
				if (!IsOnline)
				{
					return this;
				}

				// find corresponding offline device
				var offlineOption = ParentDrive?.OfflineDrive?.Slot(SlotNumber)?.Device;

				// The match ignores version, so an online module with newer firmware still finds
				// its offline copy; a different module gives null.
				if (offlineOption != null && FenveZa.Devices.Implementation.Classifier.EqualsIgnoreVersion(Classifier, offlineOption.Classifier))
				{
					return offlineOption as IOption;
				}

				return null;
			}
		}
	}
}
