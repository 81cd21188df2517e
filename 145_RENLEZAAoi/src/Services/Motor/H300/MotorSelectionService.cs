namespace RENLEZA.Aoi.Services.Motor.H300
{
    using FenveZa.Common.Devices;
    using RENLEZA.Aoi.Configuration.H300;
    using RENLEZA.Aoi.DataModel;
    using RENLEZA.Aoi.Enums.H300;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Properties;
    using RENLEZA.Aoi.ViewModels;
    using RENLEZA.Motors;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Selects in the motor.
    /// </summary>
    public sealed class MotorSelectionService : BindableBase, IMotorSelectionService<DriveModes, MotorType>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MotorSelectionService"/> class.
        /// </summary>
        /// <param name="pumpConfiguration">The pump configuration.</param>
        public MotorSelectionService(IPumpConfiguration pumpConfiguration)
        {
            // Only induction open loop and permanent magnet sensorless set an initial selection.
            // Any other control type leaves both selections null and the item collections empty;
            // otherwise the item collections hold the selections.
            switch (pumpConfiguration.CurrentMotorControlType)
            {
                case MotorControlType.InductionOpenLoop:
                    // Induction open loop maps to the Induction motor type with the OpenLoop drive
                    // mode.
                    SelectedMotorType = DataTypeHelper.CreateEnumComboItemDataModel(MotorType.Induction, Resources.MotorSelectionService_MotorType_Induction);
                    SelectedDriveMode = DataTypeHelper.CreateEnumComboItemDataModel(DriveModes.OpenLoop, Resources.MotorSelectionService_DriveMode_OpenLoop);
                    break;
                case MotorControlType.PermanentMagnetSensorless:
                    // Permanent magnet sensorless maps to the Servo motor type with the Servo
                    // drive mode, captioned with the RfcS resource string.
                    SelectedMotorType = DataTypeHelper.CreateEnumComboItemDataModel(MotorType.Servo, Resources.MotorSelectionService_MotorType_Servo);
                    SelectedDriveMode = DataTypeHelper.CreateEnumComboItemDataModel(DriveModes.Servo, Resources.MotorSelectionService_DriveMode_RfcS);
                    break;
            }

            if (SelectedMotorType != null)
            {
                ItemsMotorTypes.Add(SelectedMotorType);
                ItemsDriveModes.Add(SelectedDriveMode);
            }
        }

        /// <summary>
        /// Gets the items drive modes.
        /// </summary>
        /// <value>
        /// The items drive modes.
        /// </value>
        public ObservableCollection<EnumComboItemDataModel<DriveModes>> ItemsDriveModes { get; } = new ObservableCollection<EnumComboItemDataModel<DriveModes>>();

        /// <summary>
        /// Gets the items motor types.
        /// </summary>
        /// <value>
        /// The items motor types.
        /// </value>
        public ObservableCollection<EnumComboItemDataModel<MotorType>> ItemsMotorTypes { get; } = new ObservableCollection<EnumComboItemDataModel<MotorType>>();

        /// <summary>
        /// Gets or sets the type of the selected drive mode.
        /// </summary>
        /// <value>
        /// The type of the selected drive mode.
        /// </value>
        public EnumComboItemDataModel<DriveModes> SelectedDriveMode
        {
            get => selectedDriveMode;
            set => SetProperty(ref selectedDriveMode, value);
        }

        private EnumComboItemDataModel<DriveModes> selectedDriveMode = null;

        /// <summary>
        /// Gets or sets the type of the selected motor.
        /// </summary>
        /// <value>
        /// The type of the selected motor.
        /// </value>
        public EnumComboItemDataModel<MotorType> SelectedMotorType
        {
            get => selectedMotorType;
            set => SetProperty(ref selectedMotorType, value);
        }

        private EnumComboItemDataModel<MotorType> selectedMotorType = null;
    }
}
