/*
 * Wraps one slot of a drive. Its descriptive members are passed straight through to the wrapped
 * ISlot, while it keeps track of which option module is fitted. Assigning Device goes through
 * SetOption, which swaps the option in the child collection and updates the drive's parameter
 * file. It also copies the underlying device onto the wrapped slot, readdresses the option by slot
 * number, raises a property change and saves the drive. Once the drive is initialised, SetOption
 * also tells the drive about the change. Dispose clears all three references, so the forwarding
 * members have no slot left to read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Common.Weak;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Slots;
using NLog;

namespace FenveZa.Services.Database.MarvinDeviceData
{
	internal class SlotObject : CTItem, ISlot, IPropertyAccessor, INotifyPropertyChanged
	{
		#region Fields

		/// <summary>The logger.</summary>
		private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// _slot supplies number, caption, status and rule lists; _option is the fitted module;
		/// _parentDrive owns the value provider that is updated and saved.
		/// </summary>
		private ISlot _slot;
		private Option _option;
		private Drive _parentDrive;

		#endregion

		#region Events

		/// <summary>An event raised when a property value changes.</summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { WeakEventManager.AddEventHandler(value, nameof(PropertyChanged)); }
			remove { WeakEventManager.RemoveEventHandler(value, nameof(PropertyChanged)); }
		}

		#endregion

		#region Constructors

		public SlotObject(Drive parentDrive, ISlot slot)
		{
			_parentDrive = parentDrive;
			_slot = slot;
		}

		#endregion

		#region Properties
		private WeakEventManager WeakEventManager { get; } = new WeakEventManager();

		/// <summary>
		/// Sets the option to the drive.
		/// </summary>
		/// <param name="option">Option module.</param>
		public void SetOption(Option option)
		{
			// Logging runs before the equality check, so assigning the same option again is still
			// logged.
			Logger.Info("Option module set for slot {0}: Classifier: {1}", Number,
				option != null ? option.Classifier.ToString() : "No option");

			// Reassigning the current option, including null over null, returns with no save or
			// notification.
			if (_option == option)
			{
				return;
			}

			// Kept so RaiseOptionChanged can report both the previous and the new option.
			Option oldOption = _option;

			if (_option != null)
			{
				// The old option is detached before the new one is attached, so the children hold
				// at most one option from this slot.
				Children.Remove(_option);
				_option.Parent = null;
			}

			if (option != null)
			{
				option.Parent = this;
				Children.Add(option);
			}

			_option = option;

			// Option membership is recorded only when the drive's value provider is a parameter
			// file; otherwise this step and the save below are skipped.
			IParameterFile parameterFile = _parentDrive.ValueProvider as IParameterFile;
			if (parameterFile != null)
			{
				if (option != null)
				{
					// The flag is true when the option's value provider isn't a comms provider;
					// the slot number places it in the file.
					parameterFile.AddOption(option, !(option.ValueProvider is ICommsValueProvider), _slot.Number);
				}
				else
				{
					parameterFile.RemoveOption(_slot.Number);
				}
			}

			IDevice underlyingDevice = option?.UnderlyingDevice;
			// Null here clears the wrapped slot's device when the option is removed.
			if (_slot.Device != underlyingDevice)
			{
				_slot.Device = underlyingDevice;
			}

			if (_parentDrive != null && option != null)
			{
				// A new address is built from the existing one combined with the option's slot
				// number.
				option.Settings.Address = new FenveZa.Connection.CommsAddress(
					option.Settings.Address, option.SlotNumber);
			}

			try
			{
				// A listener failure is logged and swallowed so the save and drive notification
				// below still run.
				WeakEventManager.HandleEvent(nameof(PropertyChanged), this, new PropertyChangedEventArgs("Device"));
			}
			catch (Exception e)
			{
				Logger.Error(e);
			}

			if (parameterFile != null)
			{
				// Save the drive to the parameter file
				_parentDrive.SaveToValueProvider(true);
			}

			// While the drive is not yet initialised, no option-changed notification goes out.
			if (_parentDrive.IsInitialised)
			{
				_parentDrive.RaiseOptionChanged(Number, oldOption, option);
			}
		}

		#endregion

		#region ISlot members

		/// <summary>
		/// Gets the number.
		/// </summary>
		/// <value>The number.</value>
		public int Number
		{
			get { return _slot.Number; }
		}

		/// <inheritDoc />
		public IEnumerable<IClassifier> Required
		{
			get { return _slot.Required; }
		}

		/// <inheritDoc />
		public IEnumerable<IClassifier> Prohibited
		{
			get { return _slot.Prohibited; }
		}

		/// <inheritDoc />
		public IEnumerable<IClassifier> Available
		{
			get { return _slot.Available; }
		}

		/// <summary>
		/// Gets the option module.
		/// </summary>
		/// <value>The option module.</value>
		public IDevice Device
		{
			get { return _option; }
			// Null clears the slot and an Option is fitted as is. Any other device is wrapped in a
			// new Option, whose constructor throws unless the device has an option-type
			// classifier.
			set
			{
				if (value == null)
				{
					SetOption(null);
				}
				else if (value is Option)
				{
					SetOption((Option)value);
				}
				else
				{
					SetOption(new Option(_parentDrive, value));
				}
			}
		}

		/// <inheritDoc />
		public IDevice UnderlyingDevice
		{
			// This reads through Device, so it is null when no option is fitted.
			get { return (Device as Option)?.UnderlyingDevice; }
		}

		/// <inheritDoc />
		public SlotStatus Status
		{
			get { return _slot.Status; }
		}

		/// <inheritDoc />
		public string Caption
		{
			get { return _slot.Caption; }
		}

		/// <inheritDoc />
		public SlotType SlotType
		{
			get { return _slot.SlotType; }
		}

		/// <inheritDoc />
		public string ToolTip
		{
			get { return _slot.ToolTip; }
		}

		/// <inheritDoc />
		public IEnumerable<IProperty> Properties
		{
			get { return _slot.Properties; }
		}

		/// <inheritDoc />
		public IProperty Property(string name)
		{
			return _slot.Property(name);
		}

		/// <inheritDoc />
		public IDevice ParentDevice
		{
			get { return _slot.ParentDevice; }
		}

		#endregion

		#region IDisposable members

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public override void Dispose()
		{
			_slot = null;
			_option = null;
			_parentDrive = null;
			base.Dispose();
		}

		#endregion
	}
}
