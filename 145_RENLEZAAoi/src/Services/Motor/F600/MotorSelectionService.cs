/*
 * Fixes the F600 motor type and drive mode from the pump's motor control type at construction and
 * offers each as the only item of its list. Induction open loop gives induction with OpenLoop.
 * Induction sensorless or with feedback gives induction with RfcA. Both permanent magnet types
 * give servo with RfcS.
 */
namespace RENLEZA.Aoi.Services.Motor.F600
{
    using FenveZa.Common.Devices;
    using RENLEZA.Aoi.Configuration.F600;
    using RENLEZA.Aoi.DataModel;
    using RENLEZA.Aoi.Enums.F600;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Properties;
    using RENLEZA.Aoi.ViewModels;
    using RENLEZA.Motors;
    using System.Collections.ObjectModel;

    /// <summary>
    /// The F600 motor selection follows the pump's motor control type: induction control types
    /// select the induction motor, permanent magnet ones the servo motor; the lists hold the selections.
    /// </summary>
    public sealed class MotorSelectionService : BindableBase, IMotorSelectionService<DriveModes, MotorType>
    {
        public MotorSelectionService(IPumpConfiguration pumpConfiguration)
        {
            // Control types not listed here leave both selections null; the setters raise change
            // events now, before any caller can have subscribed.
            switch (pumpConfiguration.CurrentMotorControlType)
            {
                case MotorControlType.InductionOpenLoop:
                    SelectedMotorType = DataTypeHelper.CreateEnumComboItemDataModel(MotorType.Induction, Resources.MotorSelectionService_MotorType_Induction);
                    SelectedDriveMode = DataTypeHelper.CreateEnumComboItemDataModel(DriveModes.OpenLoop, Resources.MotorSelectionService_DriveMode_OpenLoop);
                    break;
                case MotorControlType.InductionSensorless:
                case MotorControlType.InductionWithFeedback:
                    SelectedMotorType = DataTypeHelper.CreateEnumComboItemDataModel(MotorType.Induction, Resources.MotorSelectionService_MotorType_Induction);
                    SelectedDriveMode = DataTypeHelper.CreateEnumComboItemDataModel(DriveModes.RfcA, Resources.MotorSelectionService_DriveMode_RfcA);
                    break;
                case MotorControlType.PermanentMagnetSensorless:
                case MotorControlType.PermanentMagnetWithFeedback:
                    SelectedMotorType = DataTypeHelper.CreateEnumComboItemDataModel(MotorType.Servo, Resources.MotorSelectionService_MotorType_Servo);
                    SelectedDriveMode = DataTypeHelper.CreateEnumComboItemDataModel(DriveModes.RfcS, Resources.MotorSelectionService_DriveMode_RfcS);
                    break;
            }

            // Every case sets both selections together, so testing one is enough, and with no
            // match both lists stay empty. The lists already exist at this point because property
            // initializers run before the constructor body.
            if (SelectedMotorType != null)
            {
                ItemsMotorTypes.Add(SelectedMotorType);
                ItemsDriveModes.Add(SelectedDriveMode);
            }
        }

        /// <summary>
        /// Holds at most one item, the drive mode chosen in the constructor.
        /// </summary>
        public ObservableCollection<EnumComboItemDataModel<DriveModes>> ItemsDriveModes { get; } = new ObservableCollection<EnumComboItemDataModel<DriveModes>>();

        /// <summary>
        /// Holds at most one item, the motor type chosen in the constructor.
        /// </summary>
        public ObservableCollection<EnumComboItemDataModel<MotorType>> ItemsMotorTypes { get; } = new ObservableCollection<EnumComboItemDataModel<MotorType>>();

        public EnumComboItemDataModel<DriveModes> SelectedDriveMode
        {
            get => selectedDriveMode;
            set => SetProperty(ref selectedDriveMode, value);
        }

        private EnumComboItemDataModel<DriveModes> selectedDriveMode;

        public EnumComboItemDataModel<MotorType> SelectedMotorType
        {
            get => selectedMotorType;
            set => SetProperty(ref selectedMotorType, value);
        }

        private EnumComboItemDataModel<MotorType> selectedMotorType;
    }
}
