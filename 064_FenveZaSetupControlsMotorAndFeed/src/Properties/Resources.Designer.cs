namespace FenveZa.Setup.Controls.MotorAndFeedback.Properties
{
	using System.Globalization;
	using System.Resources;

	/// <summary>
	///   A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal static ResourceManager ResourceManager =>
			resourceMan ?? (resourceMan = new ResourceManager("FenveZa.Setup.Controls.MotorAndFeedback.Properties.Resources", typeof(Resources).Assembly));

		internal static CultureInfo Culture
		{
			get => resourceCulture;
			set => resourceCulture = value;
		}

		/// <summary>
		///   Looks up a localized string similar to AB Gray.
		/// </summary>
		internal static string ABGray => ResourceManager.GetString("ABGray", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Analog.
		/// </summary>
		internal static string Analog => ResourceManager.GetString("Analog", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Analog input.
		/// </summary>
		internal static string AnalogInput => ResourceManager.GetString("AnalogInput", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Asynchronous label.
		/// </summary>
		internal static string AsynchronousLabel => ResourceManager.GetString("AsynchronousLabel", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Change mode to {0}.
		/// </summary>
		internal static string ChangeModeToX => ResourceManager.GetString("ChangeModeToX", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Combined.
		/// </summary>
		internal static string Combined => ResourceManager.GetString("Combined", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Connector hybrid box.
		/// </summary>
		internal static string ConnectorHybridBox => ResourceManager.GetString("ConnectorHybridBox", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Connector power deg signal vertical.
		/// </summary>
		internal static string ConnectorPowerDegSignalVertical => ResourceManager.GetString("ConnectorPowerDegSignalVertical", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Connector power signal.
		/// </summary>
		internal static string ConnectorPowerSignal => ResourceManager.GetString("ConnectorPowerSignal", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Connector single cable.
		/// </summary>
		internal static string ConnectorSingleCable => ResourceManager.GetString("ConnectorSingleCable", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Connector vertical.
		/// </summary>
		internal static string ConnectorVertical => ResourceManager.GetString("ConnectorVertical", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Continue using {0}.
		/// </summary>
		internal static string ContinueUsingX => ResourceManager.GetString("ContinueUsingX", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Custom.
		/// </summary>
		internal static string Custom => ResourceManager.GetString("Custom", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Custom motor header.
		/// </summary>
		internal static string CustomMotorHeader => ResourceManager.GetString("CustomMotorHeader", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Digital.
		/// </summary>
		internal static string Digital => ResourceManager.GetString("Digital", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Digital input.
		/// </summary>
		internal static string DigitalInput => ResourceManager.GetString("DigitalInput", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Drive feedback device text.
		/// </summary>
		internal static string DriveFeedbackDeviceText => ResourceManager.GetString("DriveFeedbackDeviceText", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Electronic nameplate header.
		/// </summary>
		internal static string ElectronicNameplateHeader => ResourceManager.GetString("ElectronicNameplateHeader", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Unavailable with source.
		/// </summary>
		internal static string EncoderAvailability_UnavailableWithSource => ResourceManager.GetString("EncoderAvailability_UnavailableWithSource", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Entity is not custom.
		/// </summary>
		internal static string EntityIsNotCustom => ResourceManager.GetString("EntityIsNotCustom", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Error entity is null.
		/// </summary>
		internal static string ErrorEntityIsNull => ResourceManager.GetString("ErrorEntityIsNull", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Error key not unqiue.
		/// </summary>
		internal static string ErrorKeyNotUnqiue => ResourceManager.GetString("ErrorKeyNotUnqiue", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Error model name blank.
		/// </summary>
		internal static string ErrorModelNameBlank => ResourceManager.GetString("ErrorModelNameBlank", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Export dialog title.
		/// </summary>
		internal static string ExportDialogTitle => ResourceManager.GetString("ExportDialogTitle", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Export motor dialog message.
		/// </summary>
		internal static string ExportMotorDialogMessage => ResourceManager.GetString("ExportMotorDialogMessage", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to FD Binary.
		/// </summary>
		internal static string FDBinary => ResourceManager.GetString("FDBinary", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to FR Binary.
		/// </summary>
		internal static string FRBinary => ResourceManager.GetString("FRBinary", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Association title.
		/// </summary>
		internal static string FeedbackSelectionViewModel_FeedbackSelectionViewModel_AssociationTitle => ResourceManager.GetString("FeedbackSelectionViewModel_FeedbackSelectionViewModel_AssociationTitle", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Hybrid process label.
		/// </summary>
		internal static string HybridProcessLabel => ResourceManager.GetString("HybridProcessLabel", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Interface out of range exception.
		/// </summary>
		internal static string InterfaceOutOfRangeException => ResourceManager.GetString("InterfaceOutOfRangeException", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Invalid iron loss result warning.
		/// </summary>
		internal static string InvalidIronLossResultWarning => ResourceManager.GetString("InvalidIronLossResultWarning", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Invalid operand warning header.
		/// </summary>
		internal static string InvalidOperandWarningHeader => ResourceManager.GetString("InvalidOperandWarningHeader", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Invalid stall current.
		/// </summary>
		internal static string InvalidStallCurrent => ResourceManager.GetString("InvalidStallCurrent", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Invalid stall current header.
		/// </summary>
		internal static string InvalidStallCurrentHeader => ResourceManager.GetString("InvalidStallCurrentHeader", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Mode change alert title.
		/// </summary>
		internal static string ModeChangeAlertTitle => ResourceManager.GetString("ModeChangeAlertTitle", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Mode change options description.
		/// </summary>
		internal static string ModeChangeOptionsDescription => ResourceManager.GetString("ModeChangeOptionsDescription", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to File not found.
		/// </summary>
		internal static string MotorDatabaseControlViewModel_ImportCustomMotorDatabase_FileNotFound => ResourceManager.GetString("MotorDatabaseControlViewModel_ImportCustomMotorDatabase_FileNotFound", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Incorrect format.
		/// </summary>
		internal static string MotorDatabaseControlViewModel_ImportCustomMotorDatabase_IncorrectFormat => ResourceManager.GetString("MotorDatabaseControlViewModel_ImportCustomMotorDatabase_IncorrectFormat", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Error directory or permissions.
		/// </summary>
		internal static string MotorDatabaseHelper_ErrorDirectoryOrPermissions => ResourceManager.GetString("MotorDatabaseHelper_ErrorDirectoryOrPermissions", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Error generic exception.
		/// </summary>
		internal static string MotorDatabaseHelper_ErrorGenericException => ResourceManager.GetString("MotorDatabaseHelper_ErrorGenericException", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Error invalid file path.
		/// </summary>
		internal static string MotorDatabaseHelper_ErrorInvalidFilePath => ResourceManager.GetString("MotorDatabaseHelper_ErrorInvalidFilePath", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to saved.
		/// </summary>
		internal static string MotorDatabaseSelectionViewModel_AddEntity_saved => ResourceManager.GetString("MotorDatabaseSelectionViewModel_AddEntity_saved", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to updated.
		/// </summary>
		internal static string MotorDatabaseSelectionViewModel_AddEntity_updated => ResourceManager.GetString("MotorDatabaseSelectionViewModel_AddEntity_updated", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Motor display string prefix.
		/// </summary>
		internal static string MotorDisplayStringPrefix => ResourceManager.GetString("MotorDisplayStringPrefix", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Association title.
		/// </summary>
		internal static string MotorSelectionViewModel_MotorSelectionViewModel_AssociationTitle => ResourceManager.GetString("MotorSelectionViewModel_MotorSelectionViewModel_AssociationTitle", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Motor setup title.
		/// </summary>
		internal static string MotorSetupTitle => ResourceManager.GetString("MotorSetupTitle", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to No thermistor.
		/// </summary>
		internal static string NoThermistor => ResourceManager.GetString("NoThermistor", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Open loop.
		/// </summary>
		internal static string OpenLoop => ResourceManager.GetString("OpenLoop", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Pmprocess label.
		/// </summary>
		internal static string PMProcessLabel => ResourceManager.GetString("PMProcessLabel", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Pmservo label.
		/// </summary>
		internal static string PMServoLabel => ResourceManager.GetString("PMServoLabel", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Rebuilding device db text.
		/// </summary>
		internal static string RebuildingDeviceDbText => ResourceManager.GetString("RebuildingDeviceDbText", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Rebuilding device db title.
		/// </summary>
		internal static string RebuildingDeviceDbTitle => ResourceManager.GetString("RebuildingDeviceDbTitle", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Reference fieldbus warning.
		/// </summary>
		internal static string ReferenceFieldbusWarning => ResourceManager.GetString("ReferenceFieldbusWarning", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Regen.
		/// </summary>
		internal static string Regen => ResourceManager.GetString("Regen", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Remove {0}?.
		/// </summary>
		internal static string RemoveQuestion => ResourceManager.GetString("RemoveQuestion", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Remove title.
		/// </summary>
		internal static string RemoveTitle => ResourceManager.GetString("RemoveTitle", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to RFC-A.
		/// </summary>
		internal static string RfcA => ResourceManager.GetString("RfcA", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to RFC-S.
		/// </summary>
		internal static string RfcS => ResourceManager.GetString("RfcS", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Sensorless.
		/// </summary>
		internal static string Sensorless => ResourceManager.GetString("Sensorless", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Set motor text.
		/// </summary>
		internal static string SetMotorText => ResourceManager.GetString("SetMotorText", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Slot {0} feedback device P{1}.
		/// </summary>
		internal static string SlotFeedbackDeviceFormat => ResourceManager.GetString("SlotFeedbackDeviceFormat", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to The slot must be between 0 and {0}..
		/// </summary>
		internal static string SlotOutOfRangeException => ResourceManager.GetString("SlotOutOfRangeException", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Speed to1000rpm.
		/// </summary>
		internal static string SpeedTo1000rpm => ResourceManager.GetString("SpeedTo1000rpm", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Speed to100 hz.
		/// </summary>
		internal static string SpeedTo100Hz => ResourceManager.GetString("SpeedTo100Hz", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Speed to max hz.
		/// </summary>
		internal static string SpeedToMaxHz => ResourceManager.GetString("SpeedToMaxHz", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to Speed to max rpm.
		/// </summary>
		internal static string SpeedToMaxRpm => ResourceManager.GetString("SpeedToMaxRpm", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to ToolTip.
		/// </summary>
		internal static string ToolTipKey => ResourceManager.GetString("ToolTipKey", resourceCulture);
	}
}
