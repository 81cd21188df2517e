using System;

namespace FenveZa.GuidedSetup.Shared.Constants
{
    /// <summary>
    /// Settings to pass to DeviceSettingsService Import and Export functions
    /// The string names for DSS do not match the names for the From/To settings store keys in S1
    /// These values could be found on CT code that previously used DSS configuration 
    /// </summary>
    public static class DeviceSettingNames
    {
        /// <summary>
        /// Gets the measurement unit string
        /// This will initially be set to "Rotary" and this can be changed by the user on the
        /// machine setup screen.
        /// CT.Aoi.ViewModels.UnitsSetupViewModel.SelectedItemMeasurementUnits
        /// </summary>
        public static string SystemUnitSettingSelectedMeasurementUnit
        {
            // The whole key is spelled out here rather than built from the shared fragments below,
            // so renaming those fragments does not change it.
            get { return "CT.Aoi.ViewModels.UnitsSetupViewModel.SelectedItemMeasurementUnits"; }
        }

        /// <summary>
        /// Gets the precision string
        /// This will initially be set to "Position 0.0-999999.0 10^-1, velocity 0-99999.0 Rpm 10^-1, revolution 0.0-999999.0 10^-1 Rev"
        /// and this can be changed by the user on the machine setup screen.
        /// CT.Aoi.ViewModels.UnitsSetupViewModel.SelectedItemsUnitPrecision
        /// </summary>
        public static string SystemUnitSettingSelectedMeasurementPrecision
        {
            // The key ends in "SelectedItemsUnitPrecision", with an "s" after "Item", unlike the
            // measurement unit keys, and must stay spelled exactly as written.
            get { return "CT.Aoi.ViewModels.UnitsSetupViewModel.SelectedItemsUnitPrecision"; }
        }

        /// <summary>
        /// These suffixes are joined to a machine type base with a "." to form each key, so editing
        /// one changes that key for every machine type.
        /// </summary>
        private static string RatioInput = "RatioInput";
        private static string RatioOutput = "RatioOutput";
        private static string TurnPitch = "TurnPitch";
        private static string RatioType = "RatioType";
        private static string Circumference = "Circumference";
        /// <summary>
        /// The field name and its value differ; the key ends in "SelectedItemMeasurementUnits", not
        /// "MeasurementUnit".
        /// </summary>
        private static string MeasurementUnit = "SelectedItemMeasurementUnits";
        

        #region Ball screw Motor settings

        /// <summary>
        /// Each base is a prefix shared by all keys of one machine type; for example this base plus
        /// "." plus "RatioInput" gives
        /// "CT.Aoi.ViewModels.BallScrewLinearSlideSetupViewModel.RatioInput".
        /// </summary>
        private static string BallScrewBase = "CT.Aoi.ViewModels.BallScrewLinearSlideSetupViewModel";

        /// <summary>
        /// Gets the Ball Screw Input Ratio string
        /// </summary>
        public static string BallScrewLinearSlideMachineTypeRatioInput
        {
            // The key is rebuilt on every read, so a caller comparing keys must compare string
            // values rather than references.
            get { return BallScrewBase + "." + RatioInput; }
        }

        /// <summary>
        /// Gets the Ball Screw Output Ratio string
        /// </summary>
        public static string BallScrewLinearSlideMachineTypeRatioOutput
        {
            get { return BallScrewBase + "." + RatioOutput; }
        }

        /// <summary>
        /// Gets the Ball Screw Turn Pitch string
        /// </summary>
        public static string BallScrewLinearSlideMachineTypeTurnPitch
        {
            get { return BallScrewBase + "." + TurnPitch; }
        }

        /// <summary>
        /// Gets the Ball Screw Ratio Type string
        /// This should be a Ratio for a Motor machine
        /// </summary>
        public static string BallScrewLinearSlideMachineTypeRatioType
        {
            get { return BallScrewBase + "." + RatioType; }
        }

        /// <summary>
        /// Gets the Ball Screw Measurement Unit string
        /// This will initially be set to "Rotary" and this can be changed by the user on the
        /// machine setup screen.
        /// </summary>
        public static string BallScrewLinearSlideMachineTypeSelectedMeasurementUnit
        {
            get { return BallScrewBase + "." + MeasurementUnit; }
        }
        #endregion

        #region Belt and Pulley Motor settings

        /// <summary>
        /// Belt and pulley has no turn pitch, circumference or ratio type key; only ratio input,
        /// ratio output and measurement unit are defined.
        /// </summary>
        private static string BeltAndPulleyBase = "CT.Aoi.ViewModels.BeltAndPulleySetupViewModel";

        /// <summary>
        /// Gets the Belt and Pulley Input Ratio string
        /// </summary>
        public static string BeltAndPulleyMachineTypeRatioInput
        {
            get { return BeltAndPulleyBase + "." + RatioInput; }
        }

        /// <summary>
        /// Gets the Belt and Pulley Output Ratio string
        /// </summary>
        public static string BeltAndPulleyMachineTypeRatioOutput
        {
            get { return BeltAndPulleyBase + "." + RatioOutput; }
        }

        /// <summary>
        /// Gets the Belt and Pulley Measurement Unit string
        /// This will initially be set to "Rotary" and this can be changed by the user on the
        /// machine setup screen.
        /// </summary>
        public static string BeltAndPulleyMachineTypeSelectedMeasurementUnit
        {
            get { return BeltAndPulleyBase + "." + MeasurementUnit; }
        }
        #endregion

        #region Conveyor Motor settings

        /// <summary>
        /// Conveyor is the only machine type with a circumference key.
        /// </summary>
        private static string ConveyorBase = "CT.Aoi.ViewModels.ConveyorSetupViewModel";

        /// <summary>
        /// Gets the Conveyor Circumference string
        /// </summary>
        public static string ConveyorMachineTypeCircumference
        {
            get { return ConveyorBase + "." + Circumference; }
        }

        /// <summary>
        /// Gets the Conveyor Input Ratio string
        /// </summary>
        public static string ConveyorMachineTypeRatioInput
        {
            get { return ConveyorBase + "." + RatioInput; }
        }

        /// <summary>
        /// Gets the Conveyor Output Ratio string
        /// </summary>
        public static string ConveyorMachineTypeRatioOutput
        {
            get { return ConveyorBase + "." + RatioOutput; }
        }

        /// <summary>
        /// Gets the Conveyor Ratio Type string
        /// This should be a Ratio for a Motor machine
        /// </summary>
        public static string ConveyorMachineTypeRatioType
        {
            get { return ConveyorBase + "." + RatioType; }
        }


        /// <summary>
        /// Gets the Conveyor Measurement Unit string
        /// This will initially be set to "Rotary" and this can be changed by the user on the
        /// machine setup screen.
        /// </summary>
        public static string ConveyorMachineTypeSelectedMeasurementUnit
        {
            get { return ConveyorBase + "." + MeasurementUnit; }
        }
        #endregion

        #region Rack and Pinion Motor settings

        /// <summary>
        /// Rack and pinion shares the full key set of ball screw: input, output, turn pitch, ratio
        /// type and measurement unit.
        /// </summary>
        private static string RackAndPinionBase = "CT.Aoi.ViewModels.RackAndPinionSetupViewModel";

        /// <summary>
        /// Gets the Rack And Pinion Input Ratio string
        /// </summary>
        public static string RackAndPinionMachineTypeRatioInput
        {
            get { return RackAndPinionBase + "." + RatioInput; }
        }

        /// <summary>
        /// Gets the Rack And Pinion Output Ratio string
        /// </summary>
        public static string RackAndPinionMachineTypeRatioOutput
        {
            get { return RackAndPinionBase + "." + RatioOutput; }
        }

        /// <summary>
        /// Gets the Rack And Pinion Turn Pitch string
        /// </summary>
        public static string RackAndPinionMachineTypeTurnPitch
        {
            get { return RackAndPinionBase + "." + TurnPitch; }
        }

        /// <summary>
        /// Gets the Rack And Pinion Ratio Type string
        /// This should be a Ratio for a Motor machine
        /// </summary>
        public static string RackAndPinionMachineTypeRatioType
        {
            get { return RackAndPinionBase + "." + RatioType; }
        }

        /// <summary>
        /// Gets the Rack And Pinion Measurement Unit string
        /// This will initially be set to "Rotary" and this can be changed by the user on the
        /// machine setup screen.
        /// </summary>
        public static string RackAndPinionMachineTypeSelectedMeasurementUnit
        {
            get { return RackAndPinionBase + "." + MeasurementUnit; }
        }
        #endregion

        #region Standard Gearbox Motor settings

        /// <summary>
        /// The standard gearbox has no turn pitch key.
        /// </summary>
        private static string StandardGearboxBase = "CT.Aoi.ViewModels.GearboxRatioSetupViewModel";

        /// <summary>
        /// Gets the Standard Gearbox Input Ratio string
        /// </summary>
        public static string StandardGearboxMachineTypeRatioInput
        {
            get { return StandardGearboxBase + "." + RatioInput; }
        }

        /// <summary>
        /// Gets the Standard Gearbox Output Ratio string
        /// </summary>
        public static string StandardGearboxMachineTypeRatioOutput
        {
            get { return StandardGearboxBase + "." + RatioOutput; }
        }

        /// <summary>
        /// Gets the Standard Gearbox Ratio Type string
        /// This should be a Ratio for a Motor machine
        /// </summary>
        public static string StandardGearboxMachineTypeRatioType
        {
            get { return StandardGearboxBase + "." + RatioType; }
        }


        /// <summary>
        /// Gets the Standard Gearbox Measurement Unit string
        /// This will initially be set to "Rotary" and this can be changed by the user on the
        /// machine setup screen.
        /// </summary>
        public static string StandardGearboxMachineTypeSelectedMeasurementUnit
        {
            get { return StandardGearboxBase + "." + MeasurementUnit; }
        }
        #endregion

        #region Worm Drive Motor settings

        /// <summary>
        /// Worm drive defines no ratio type key, so callers cannot look one up for this machine
        /// type.
        /// </summary>
        private static string WormDriveBase = "CT.Aoi.ViewModels.WormDriveSetupViewModel";

        /// <summary>
        /// Gets the Worm Drive Input Ratio string
        /// </summary>
        public static string WormDriveMachineTypeRatioInput
        {
            get { return WormDriveBase + "." + RatioInput; }
        }

        /// <summary>
        /// Gets the Worm Drive Output Ratio string
        /// </summary>
        public static string WormDriveMachineTypeRatioOutput
        {
            get { return WormDriveBase + "." + RatioOutput; }
        }


        /// <summary>
        /// Gets the Worm Drive Measurement Unit string
        /// This will initially be set to "Rotary" and this can be changed by the user on the
        /// machine setup screen.
        /// </summary>
        public static string WormDriveMachineTypeSelectedMeasurementUnit
        {
            get { return WormDriveBase + "." + MeasurementUnit; }
        }
        #endregion

        #region No machine type
        /// <summary>
        /// Gets the None machine type Measurement Unit string
        /// This will initially be set to "Rotary" and this can be changed by the user on the
        /// machine setup screen.
        /// </summary>
        public static string NoMachineTypeSelectedMeasurementUnit
        {
            // With no machine type there are no ratio keys, only the measurement unit key, which
            // is written out in full.
            get { return "CT.Aoi.ViewModels.NoMachineSetupViewModel.SelectedItemMeasurementUnits"; }
        }
        #endregion
    }
}
