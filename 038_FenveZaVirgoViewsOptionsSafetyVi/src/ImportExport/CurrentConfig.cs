namespace FenveZa.Virgo.Views.Options.SafetyViews.ImportExport
{
	using FenveZa.Common.Utils.MVVM.ViewModels;
	using FenveZa.Devices;
	using FenveZa.Virgo.Views.Options.SafetyViews.Strings;

	/// <summary>
	/// ViewModel used in the <see cref="ImportDialog"/>.
	/// </summary>
	public class CurrentConfig : ViewModelBase
	{
		private IOption _safetyOption;

		/// <summary>
		/// Initializes a new instance of the <see cref="CurrentConfig"/> class.
		/// </summary>
		/// <param name="safetyOption">The safety option.</param>
		internal CurrentConfig(IOption safetyOption)
		: this(safetyOption.ParentDrive)
		{
			this.SlotNumber = safetyOption.SlotNumber;
			this.SafetyOption = safetyOption;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CurrentConfig"/> class without having a 
		/// safety option (Virgo can be maintained without a safety option).
		/// </summary>
		/// <param name="drive">The drive containing the slot the safety option is placed within.</param>
		/// <param name="slotNumber">The slot number.</param>
		protected CurrentConfig(IDrive drive, int? slotNumber)
		: this(drive)
		{
			this.SlotNumber = slotNumber;
		}

		/// <summary>
		/// Every constructor ends here, so drive, its connection settings, address and classifier
		/// must be non-null.
		/// </summary>
		private CurrentConfig(IDrive drive)
		{
			this.Drive = drive;
			// Both null and empty display names fall back to the unnamed-drive text.
			this.DriveName = string.IsNullOrEmpty(drive.DisplayName) ? SR.UnnamedDrive : drive.DisplayName;
			this.CommsAddressDescription = drive.ConnectionSettings.Address.DisplayStringNoSlot;
			this.ClassifierName = drive.Classifier.DeviceName;
		}

		/// <summary>
		/// Gets the name of the drive.
		/// </summary>
		public string DriveName { get; }

		/// <summary>
		/// Gets the description of the communication address.
		/// </summary>
		/// <example>
		/// USB:AUTO:NODE_NO=01
		/// </example>
		public string CommsAddressDescription { get; }

		/// <summary>
		/// Gets the name of the drive classifier.
		/// </summary>
		/// <example>
		/// GMDHD
		/// </example>
		public string ClassifierName { get; }

		/// <summary>
		/// Gets the name of the safety device classifier currently installed.
		/// </summary>
		/// <example>
		/// SafetyOpSafe
		/// </example>
		public string SafetyClassifierName => this.SafetyOption?.Classifier.DeviceName;

		/// <summary>
		/// Gets the firmware version of the currently installed safety device.
		/// </summary>
		public int SafetyFirmware => this.SafetyOption?.Classifier.FirmwareVersion ?? 0;

		/// <summary>
		/// Gets the drive currently connected with.
		/// </summary>
		internal IDrive Drive { get; }

		/// <summary>
		/// Gets the slot number.
		/// </summary>
		internal int? SlotNumber { get; }

		/// <summary>
		/// Gets the safety option currently installed or <see langword="null"/>.
		/// </summary>
		internal IOption SafetyOption
		{
			get => this._safetyOption;

			set
			{
				this._safetyOption = value;

				// Notify binding clients (e.g. the ViewModel) about the change.
				this.RaisePropertyChanged(nameof(this.SafetyClassifierName));
				this.RaisePropertyChanged(nameof(this.SafetyFirmware));
			}
		}
	}
}
