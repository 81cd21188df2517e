/*
 * Builds the string keys used to store and look up per-machine settings. Each key is a view
 * model's full type name, a dot, and a property name. The private fields hold the property-name
 * suffixes and the type-name prefixes, and each public property joins one prefix with one suffix
 * on every read. The unit-setup and no-machine keys are written out whole rather than joined.
 */
namespace RENLEZA.Aoi.Constants
{
    /// <summary>
    /// Constants with the FullName of Device Settings classes, for use
    /// with the app settings service.
    /// </summary>
    public static class DeviceSettingNames
    {
        /// <summary>
        /// These suffixes are the last part of each key, so a lookup only matches if its suffix is
        /// spelled exactly the same.
        /// </summary>
        private static string RatioInput = "RatioInput";
        private static string RatioOutput = "RatioOutput";
        private static string TurnPitch = "TurnPitch";
        private static string RatioType = "RatioType";
        private static string Circumference = "Circumference";
        /// <summary>
        /// The field name differs from its value: the suffix actually written is
        /// "SelectedItemMeasurementUnits", so ConveyorMachineTypeSelectedMeasurementUnit gives
        /// "RENLEZA.Aoi.ViewModels.ConveyorSetupViewModel.SelectedItemMeasurementUnits".
        /// </summary>
        private static string MeasurementUnit = "SelectedItemMeasurementUnits";

        /// <summary>
        /// The prefixes are plain string literals, so renaming or moving a setup view model does
        /// not change the keys built from them.
        /// </summary>
        private static string BallScrewBase = "RENLEZA.Aoi.ViewModels.BallScrewLinearSlideSetupViewModel";
        private static string BeltAndPulleyBase = "RENLEZA.Aoi.ViewModels.BeltAndPulleySetupViewModel";
        private static string ConveyorBase = "RENLEZA.Aoi.ViewModels.ConveyorSetupViewModel";
        private static string RackAndPinionBase = "RENLEZA.Aoi.ViewModels.RackAndPinionSetupViewModel";
        private static string StandardGearboxBase = "RENLEZA.Aoi.ViewModels.GearboxRatioSetupViewModel";
        private static string WormDriveBase = "RENLEZA.Aoi.ViewModels.WormDriveSetupViewModel";

        // System Unit SettingNames
        public static string SystemUnitSettingSelectedMeasurementUnit => "RENLEZA.Aoi.ViewModels.UnitsSetupViewModel.SelectedItemMeasurementUnits";
        /// <summary>
        /// UnitsSetupViewModel has no prefix field, so both unit keys are written in full; the
        /// precision key ends in "SelectedItemsUnitPrecision", not in the shared measurement-unit
        /// suffix.
        /// </summary>
        public static string SystemUnitSettingSelectedMeasurementPrecision => "RENLEZA.Aoi.ViewModels.UnitsSetupViewModel.SelectedItemsUnitPrecision";

        #region Machine Setting Names
		// BallScrewLinearSlide MachineType SettingNames
		public static string BallScrewLinearSlideMachineTypeRatioInput => BallScrewBase + "." + RatioInput;
		/// <summary>
		/// For example, this joins to
		/// RENLEZA.Aoi.ViewModels.BallScrewLinearSlideSetupViewModel.RatioOutput.
		/// </summary>
		public static string BallScrewLinearSlideMachineTypeRatioOutput => BallScrewBase + "." + RatioOutput;
		/// <summary>
		/// Ball screw and rack and pinion are the two machine types with a TurnPitch key.
		/// </summary>
		public static string BallScrewLinearSlideMachineTypeTurnPitch => BallScrewBase + "." + TurnPitch;
		public static string BallScrewLinearSlideMachineTypeRatioType => BallScrewBase + "." + RatioType;
		public static string BallScrewLinearSlideMachineTypeSelectedMeasurementUnit => BallScrewBase + "." + MeasurementUnit;

		// BeltAndPulley MachineType SettingNames
		public static string BeltAndPulleyMachineTypeRatioInput => BeltAndPulleyBase + "." + RatioInput;
		/// <summary>
		/// Belt and pulley has only ratio input, ratio output and unit keys, with no turn pitch or
		/// ratio type.
		/// </summary>
		public static string BeltAndPulleyMachineTypeRatioOutput => BeltAndPulleyBase + "." + RatioOutput;
		public static string BeltAndPulleyMachineTypeSelectedMeasurementUnit => BeltAndPulleyBase + "." + MeasurementUnit;

		// Conveyor MachineType SettingNames
		public static string ConveyorMachineTypeCircumference => ConveyorBase + "." + Circumference;
		public static string ConveyorMachineTypeRatioInput => ConveyorBase + "." + RatioInput;
		public static string ConveyorMachineTypeRatioOutput => ConveyorBase + "." + RatioOutput;
		public static string ConveyorMachineTypeRatioType => ConveyorBase + "." + RatioType;
		public static string ConveyorMachineTypeSelectedMeasurementUnit => ConveyorBase + "." + MeasurementUnit;

		// RackAndPinion MachineType SettingNames
		public static string RackAndPinionMachineTypeRatioInput => RackAndPinionBase + "." + RatioInput;
		public static string RackAndPinionMachineTypeRatioOutput => RackAndPinionBase + "." + RatioOutput;
		public static string RackAndPinionMachineTypeTurnPitch => RackAndPinionBase + "." + TurnPitch;
		public static string RackAndPinionMachineTypeRatioType => RackAndPinionBase + "." + RatioType;
		public static string RackAndPinionMachineTypeSelectedMeasurementUnit => RackAndPinionBase + "." + MeasurementUnit;

		// StandardGearbox MachineType SettingNames
		public static string StandardGearboxMachineTypeRatioInput => StandardGearboxBase + "." + RatioInput;
		public static string StandardGearboxMachineTypeRatioOutput => StandardGearboxBase + "." + RatioOutput;
		public static string StandardGearboxMachineTypeRatioType => StandardGearboxBase + "." + RatioType;
		public static string StandardGearboxMachineTypeSelectedMeasurementUnit => StandardGearboxBase + "." + MeasurementUnit;

		// WormDrive MachineType SettingNames
		public static string WormDriveMachineTypeRatioInput => WormDriveBase + "." + RatioInput;
		/// <summary>
		/// Worm drive has the same three keys as belt and pulley.
		/// </summary>
		public static string WormDriveMachineTypeRatioOutput => WormDriveBase + "." + RatioOutput;
		public static string WormDriveMachineTypeSelectedMeasurementUnit => WormDriveBase + "." + MeasurementUnit;

        /// <summary>
        /// Written in full, but it ends in the same suffix that MeasurementUnit holds.
        /// </summary>
        public static string NoMachineTypeSelectedMeasurementUnit => "RENLEZA.Aoi.ViewModels.NoMachineSetupViewModel.SelectedItemMeasurementUnits";

        #endregion
    }
}
