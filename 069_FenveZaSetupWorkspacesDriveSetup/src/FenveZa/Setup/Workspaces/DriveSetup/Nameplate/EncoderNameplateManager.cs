/*
 * Tracks the encoder nameplate for one workspace drive. It loads a cached copy from a binary file
 * in the device data folder and reads the nameplate from the drive again when the monitor asks for
 * it, or when a provider registers while the drive is online. Valid data it reads is written back
 * to that file. It exposes a State for the nameplate and a DriveSync status computed from the
 * registered tracked-parameter providers. The constructor subscribes to monitor and online-state
 * events, and Dispose detaches them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using FenveZa.Comms;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.Mechanical.Feedback;
using FenveZa.Setup.Controls.MotorAndFeedback.Models;
using FenveZa.Setup.Nameplate;
using FenveZa.Setup.Parameters;
using FenveZa.Setup.Services.Devices.Monitors;
using FenveZa.Setup.Tools;
using FenveZa.Setup.ViewModels;
using FenveZa.Common.Devices;
using FenveZa.Setup.Utilities;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Common.Utils;

namespace FenveZa.Setup.Workspaces.DriveSetup.Nameplate
{
	#region Public Types

	public class EncoderNameplateManager : PropertyChangedBase, INameplateManager
	{
		#region Private Fields

		private readonly string _nameplateFilePath;
		private readonly EncoderNameplateMonitor _monitor;
		/// <summary>
		/// Registered providers. A non-empty list makes the manager active, which decides the
		/// DriveSync result and whether online-state changes start an upload.
		/// </summary>
		private readonly List<ITrackedParameterProvider> _providers = new List<ITrackedParameterProvider>();
		private IEncoderNameplate _nameplate;

		#endregion Private Fields

		#region Public Properties

		public FenveZa.Devices.IDevice Device { get; }

		public IEncoderNameplate Nameplate
		{
			get { return _nameplate; }
			private set
			{
				// Uses Equals, so assigning the same nameplate again raises no change
				// notification.
				if (!Equals(value, _nameplate))
				{
					_nameplate = value;
					this.OnPropertyChanged(nameof(Nameplate));
				}
			}
		}

		private NameplateState _state;
		public NameplateState State
		{
			get { return _state; }
			private set
			{
				if (value != _state)
				{
					_state = value;
					this.OnPropertyChanged(nameof(State));
				}
			}
		}

		private DriveSyncState _driveSync;
		public DriveSyncState DriveSync
		{
			get { return _driveSync; }
			private set
			{
				if (value != _driveSync)
				{
					_driveSync = value;
					this.OnPropertyChanged(nameof(DriveSync));
				}
			}
		}

		/// <summary>
		/// The logger is looked up on every access rather than stored.
		/// </summary>
		private static NLog.Logger Log { get { return NLog.LogManager.GetCurrentClassLogger(); } }

		private bool IsActive { get { return _providers.Any(); } }

		#endregion Public Properties

		/// <summary>
		/// With no device, no monitor, or unsupported nameplates, no events are subscribed and the
		/// file path stays null. State keeps its default unless a valid cached file is found.
		/// </summary>
		public EncoderNameplateManager(IWorkspaceDrive drive)
		{
			this.Device = drive.Device;

			if (this.Device != null)
			{
				//get monitor
				_monitor = drive.Monitors.OfType<EncoderNameplateMonitor>().FirstOrDefault();
				if (_monitor != null)
				{
					//is the fnction even supported?
					if (!_monitor.IsElectronicNameplateSupported)
					{
						State = NameplateState.Unsupported;
						return;
					}

					//get hold of the monitor
					_monitor.RequeryNameplateFile += OnRequeryFile;
					_monitor.ClearNameplateFile += OnClearFile;

					// Only set on the supported path. TryLoadFile and DeleteNameplateFile turn a
					// null path into an empty one, for which File.Exists returns false.
					_nameplateFilePath = Path.Combine(drive.DeviceDataFolder, "nameplate.bin");

					//load the one we have saved to disk
					this.Nameplate = TryLoadFile();
					// A cached nameplate only sets a state when its data is valid. Whether it
					// counts as Present then depends on the monitor reporting one loaded in the
					// drive.
					if (this.Nameplate != null && this.Nameplate.IsValidData)
					{
						if (_monitor.IsNameplateLoaded())
						{
							State = NameplateState.Present;
						}
						else
						{
							State = NameplateState.NotSupportedByDevice;
						}
					}

					this.Device.OnlineStateChanged += this.OnDriveOnlineStateChanged;
				}
			}
		}

		private void OnRequeryFile(object sender, NameplateEventArgs args)
		{
			// Only position interface 0 is handled, and a re-read is attempted only while the
			// drive is online.
			if ((args.PositionInterface == 0) && (this.Device.OnlineState == OnlineState.Online))
			{
				this.TryUploadNameplate();
			}
		}

		private void OnClearFile(object sender, NameplateEventArgs args)
		{
			if (args.PositionInterface == 0)
			{
				this.ClearNameplate();
			}
		}

		private IEncoderNameplate TryLoadFile()
		{
			var filePath = string.IsNullOrEmpty(_nameplateFilePath) ? string.Empty : _nameplateFilePath;
			if (File.Exists(filePath))
			{
				try
				{
					using (var ms = new FileStream(filePath, FileMode.Open, FileAccess.Read))
					{
						using (var reader = new BinaryReader(ms))
						{
							// The whole file is read as one byte array and parsed. A null parse
							// result falls through to return null, and any I/O or parse exception
							// is logged with null returned.
							var nameplate = MechanicalDeviceProvider.GetEncoderNameplate(reader.ReadBytes((int)ms.Length));
							if (nameplate != null)
							{
								return nameplate;
							}
						}
					}
				}
				catch (Exception ex)
				{
					Log.Error(ex);
				}
			}

			return null;
		}

		/// <summary>
		/// Sets Uploading before starting, so CheckProviderState leaves DriveSync untouched until
		/// the completion handler moves State on. If the uploader fails to start, State becomes
		/// Unsupported, and automatic retries (which only start from NotPresent) stop.
		/// </summary>
		private void TryUploadNameplate()
		{
			var uploader = new EncoderNameplateUploader();
			this.State = NameplateState.Uploading;
			uploader.PropertyChanged += (sender, args) =>
			{
				switch (args.PropertyName)
				{
					case nameof(uploader.UploadComplete):
						var nameplate = uploader.Nameplate;
						// Only valid data is cached to disk. A write failure is logged but does
						// not stop the nameplate from being taken.
						if (nameplate?.IsValidData == true)
						{
							try
							{
								using (var ms = new FileStream(_nameplateFilePath, FileMode.Create, FileAccess.Write))
								{
									using (var binaryWriter = new BinaryWriter(ms))
									{
										binaryWriter.Write(nameplate.Data);
									}
								}
							}
							catch (Exception ex)
							{
								Log.Error(ex);
							}
						}

						// Assigned even when null or invalid, so a failed read replaces any
						// earlier nameplate.
						this.Nameplate = nameplate;
						// A successful read with no nameplate gives Unsupported. A failed read
						// gives NotPresent, which lets a later provider registration or online
						// transition retry.
						if (uploader.Success)
						{
							if (this.Nameplate == null)
							{
								State = NameplateState.Unsupported;
							}
							else if (_monitor.IsNameplateLoaded())
							{
								State = NameplateState.Present;
							}
							else
							{
								State = NameplateState.NotSupportedByDevice;
							}
						}
						else
						{
							State = NameplateState.NotPresent;
						}

						// Runs after State has left Uploading, so DriveSync is actually recomputed
						// here.
						this.CheckProviderState();
						break;
				}
			};

			if (!uploader.TryUpload(Device))
			{
				State = NameplateState.Unsupported;
				Log.Error("Failed to upalod");
			}
		}

		private void DeleteNameplateFile()
		{
			// Clears the backing field without notification. ClearNameplate has already set the
			// property to null, which raises the change.
			_nameplate = null;
			var filePath = string.IsNullOrEmpty(_nameplateFilePath) ? string.Empty : _nameplateFilePath;
			if (File.Exists(filePath))
			{
				try
				{
					File.Delete(filePath);
				}
				catch (Exception ex)
				{
					Log.Error(ex);
				}
			}
		}

		#region Interface Implementations

		public void ClearNameplate()
		{
			this.Nameplate = null;
			// NotPresent allows the next registration or online transition to read the nameplate
			// again.
			State = NameplateState.NotPresent;
			DriveSync = DriveSyncState.NotApplicable;
			DeleteNameplateFile();
		}

		public void EnableFeature(bool enable)
		{
			ClearNameplate();
			// Disabled blocks automatic uploads, since those start only from NotPresent. A monitor
			// requery still uploads regardless of State.
			State = enable ? NameplateState.NotPresent : NameplateState.Disabled;
		}

		/// <summary>
		/// Returns false without a nameplate. Otherwise it switches the drive mode when the
		/// nameplate names one the device offers, comparing both as integers. It then writes every
		/// encoder value whose menu and parameter exist on the device, skipping the rest, and
		/// returns true even if some were skipped.
		/// </summary>
		public bool ApplyNameplateValues()
		{
			if (this.Nameplate != null)
			{
				DriveModes requiredMode = this.Nameplate.SpecifiedMode;
				if (requiredMode != DriveModes.NotSpecified)
				{
					if ((int)this.Device.Mode.Value != (int)requiredMode)
					{
						var mode = this.Device.Modes.FirstOrDefault(m => (int)m.Value == (int)requiredMode);
						if (mode != null)
						{
							this.Device.SetMode(mode, this.Device.Region, FenveZa.Devices.DefaultScope.Drive);
						}
					}
				}

				//update all the available values
				foreach (var value in this.Nameplate.EncoderValues)
				{
					int menu = value.Key.MenuNumber;
					int parameterNumber = value.Key.ParameterNumber;

					var parameter = this.Device.Parameter(menu, parameterNumber);
					if (parameter != null)
					{
						// The raw unsigned nameplate value is converted to a fixed-point value
						// using the target parameter's precision and signedness.
						parameter.SetValue(PValue.FromFixedPoint(value.Value.AsULong, parameter.Precision, parameter.Signed));
					}
				}

				this.CheckProviderState();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Whether the value of a supplied parameter is present in the Nameplate.
		/// </summary>
		public bool NameplateContainsParameter(IParameter parameter)
		{
			// Matches by menu and parameter number, and returns false when there is no nameplate
			// or no value set.
			return
				this.Nameplate != null &&
				this.Nameplate.EncoderValues != null &&
				this.Nameplate.EncoderValues.Any(reference => reference.Key.MenuNumber == parameter.MenuNumber && reference.Key.ParameterNumber == parameter.Number);
		}

		/// <summary>
		/// Adding the same provider twice has no effect. Any non-null provider returns true, and
		/// when no nameplate has been read yet and the drive is online, registration starts a read.
		/// </summary>
		public bool RegisterProvider(ITrackedParameterProvider provider)
		{
			if (provider != null)
			{
				if (!_providers.Contains(provider))
				{
					this._providers.Add(provider);
					provider.PropertyChanged += OnProviderPropertyChanged;
				}

				if (this.State == NameplateState.NotPresent)
				{
					if (this.Device.OnlineState == OnlineState.Online)
					{
						TryUploadNameplate();
					}
				}

				this.CheckProviderState();
				return true;
			}

			return false;
		}

		public bool UnRegisterProvider(ITrackedParameterProvider provider)
		{
			if (provider != null)
			{
				if (this._providers.Contains(provider))
				{
					this._providers.Remove(provider);
					provider.PropertyChanged -= OnProviderPropertyChanged;
				}

				// Removing the last provider makes DriveSync NotActive, unless an upload is in
				// progress.
				this.CheckProviderState();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Detaches only the event handlers. Registered providers keep their PropertyChanged
		/// subscription.
		/// </summary>
		public void Dispose()
		{
			if (_monitor != null)
			{
				_monitor.RequeryNameplateFile -= this.OnRequeryFile;
				_monitor.ClearNameplateFile -= this.OnClearFile;
			}

			if (this.Device != null)
			{
				Device.OnlineStateChanged -= OnDriveOnlineStateChanged;
			}
		}

		/// <summary>
		/// Splits MotorInformation on ';' and needs at least five fields, taken in order, with
		/// extra fields ignored. For example "A;B;C;D;E" gives manufacturer A, model name B, model
		/// number C, serial number D and build date E. With fewer fields all outputs stay null and
		/// the result is false.
		/// </summary>
		public bool ReadNameplateStringDetails(out string motorManufacturer, out string motorModelName, out string motorModelNumber, out string motorSerialNumber, out string motorBuildDate)
		{
			var found = false;

			motorBuildDate = null;
			motorManufacturer = motorModelName = motorModelNumber = motorSerialNumber = null;

			if (_nameplate == null)
			{
				return false;
			}

			var parameters = _nameplate?.MotorInformation?.Split(';');
			if (parameters != null && parameters.Count() >= 5)
			{
				found = true;
				try
				{
					//just trust the position and order here and assume it is correct
					motorManufacturer = parameters[0];
					motorModelName = parameters[1];
					motorModelNumber = parameters[2];
					motorSerialNumber = parameters[3];
					motorBuildDate = parameters[4];
				}
				catch (Exception exc)
				{
					Log.Error(exc);
				}
			}

			return found;
		}

		#endregion Interface Implementations

		/// <summary>
		/// Precedence: during Uploading nothing changes; with no providers the result is NotActive;
		/// with providers but no nameplate it is NotApplicable; otherwise it is InSync only if
		/// every provider reports all its tracked parameters in sync.
		/// </summary>
		private void CheckProviderState()
		{
			//don't change the state if we are uploading
			if (this.State == NameplateState.Uploading)
			{
				return;
			}

			if (this.IsActive)
			{
				if (this.Nameplate != null)
				{
					var allOk = _providers.All(p => p.AreAllTrackedParametersInSync);
					if (allOk)
					{
						this.DriveSync = DriveSyncState.InSync;
					}
					else
					{
						this.DriveSync = DriveSyncState.OutOfSync;
					}
				}
				else
				{
					this.DriveSync = DriveSyncState.NotApplicable;
				}
			}
			else
			{
				this.DriveSync = DriveSyncState.NotActive;
			}
		}

		#region Event Handlers

		private void OnProviderPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ITrackedParameterProvider.AreAllTrackedParametersInSync))
			{
				CheckProviderState();
			}
		}

		/// <summary>
		/// Ignored while no provider is registered. Going online from NotPresent schedules a read
		/// 100 ms later. Going to Connecting mid-upload resets State to NotPresent, so the next
		/// online transition retries, and recomputes DriveSync.
		/// </summary>
		private void OnDriveOnlineStateChanged(object sender, OnlineState state)
		{
			if (IsActive)
			{
				switch (this.State)
				{
					case NameplateState.NotPresent:
						if (state == OnlineState.Online)
						{
							var d = DeferredAction.Create(() => TryUploadNameplate());
							d.Defer(TimeSpan.FromMilliseconds(100));
						}
						break;
					case NameplateState.Uploading:
						{
							if (state == OnlineState.Connecting)
							{
								this.State = NameplateState.NotPresent;
								CheckProviderState();
							}
						}
						break;
				}
			}
		}

		#endregion Event Handlers

	}

	#endregion Public Types

}
