/*
 * Fixes the motor type and drive mode once, from the pump configuration's motor control type at
 * construction. Each handled control type sets both selections together. Each list then holds just
 * that one selection, so a combo box bound to it offers a single choice. A control type outside
 * the switch leaves both selections null and both lists empty.
 */
using FenveZa.GuidedSetup.Shared.Services.Motor;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
namespace FenveZa.GuidedSetup.PumpAndFlow.Services.Motor
{
    using FenveZa.Common.Devices;
    using FenveZa.GuidedSetup.PumpAndFlow.Configuration;
    using FenveZa.GuidedSetup.Shared.DataModel;
    using FenveZa.GuidedSetup.PumpAndFlow.Enums;
    using FenveZa.GuidedSetup.Shared.Helpers;
    using FenveZa.GuidedSetup.PumpAndFlow.Properties;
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
            // Read only once, so a later change of the configuration's motor control type is not
            // reflected here.
            switch (pumpConfiguration.CurrentMotorControlType)
            {
                // Example: InductionOpenLoop gives motor type Induction with drive mode OpenLoop.
                case MotorControlType.InductionOpenLoop:
                    SelectedMotorType = DataTypeHelper.CreateEnumComboItemDataModel(MotorType.Induction, Shared.Properties.Resources.MotorSelectionService_MotorType_Induction);
                    SelectedDriveMode = DataTypeHelper.CreateEnumComboItemDataModel(DriveModes.OpenLoop, Shared.Properties.Resources.MotorSelectionService_DriveMode_OpenLoop);
                    break;
                // The sensorless and feedback induction types fall through to one case and share
                // drive mode RfcA.
                case MotorControlType.InductionSensorless:
                case MotorControlType.InductionWithFeedback:
                    SelectedMotorType = DataTypeHelper.CreateEnumComboItemDataModel(MotorType.Induction, Shared.Properties.Resources.MotorSelectionService_MotorType_Induction);
                    SelectedDriveMode = DataTypeHelper.CreateEnumComboItemDataModel(DriveModes.RfcA, Shared.Properties.Resources.MotorSelectionService_DriveMode_RfcA);
                    break;
                // Both permanent magnet types select the Servo motor type with drive mode RfcS.
                case MotorControlType.PermanentMagnetSensorless:
                case MotorControlType.PermanentMagnetWithFeedback:
                    SelectedMotorType = DataTypeHelper.CreateEnumComboItemDataModel(MotorType.Servo, Shared.Properties.Resources.MotorSelectionService_MotorType_Servo);
                    SelectedDriveMode = DataTypeHelper.CreateEnumComboItemDataModel(DriveModes.RfcS, Shared.Properties.Resources.MotorSelectionService_DriveMode_RfcS);
                    break;
            }

            // Checking only the motor type is enough, because every case sets both selections
            // together.
            if (SelectedMotorType != null)
            {
                ItemsMotorTypes.Add(SelectedMotorType);
                ItemsDriveModes.Add(SelectedDriveMode);
            }
        }

        /// <summary>
        /// Property initializers run before the constructor body, so both lists already exist when
        /// the constructor adds to them.
        /// </summary>
        public ObservableCollection<EnumComboItemDataModel<DriveModes>> ItemsDriveModes { get; } = new ObservableCollection<EnumComboItemDataModel<DriveModes>>();

        public ObservableCollection<EnumComboItemDataModel<MotorType>> ItemsMotorTypes { get; } = new ObservableCollection<EnumComboItemDataModel<MotorType>>();

        public EnumComboItemDataModel<DriveModes> SelectedDriveMode
        {
            get => _selectedDriveMode;
            // The setter accepts any value, including one not in ItemsDriveModes, and sends
            // notification through the SDK base's SetProperty.
            set => SetProperty(ref _selectedDriveMode, value);
        }

        private EnumComboItemDataModel<DriveModes> _selectedDriveMode;

        public EnumComboItemDataModel<MotorType> SelectedMotorType
        {
            get => _selectedMotorType;
            set => SetProperty(ref _selectedMotorType, value);
        }

        private EnumComboItemDataModel<MotorType> _selectedMotorType;
    }
}
