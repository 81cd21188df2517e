/*
 * Holds the motor type and drive mode choices, fixed at construction from the pump configuration's
 * motor control type. Induction open loop gives an induction motor with an open-loop drive mode.
 * Permanent magnet sensorless gives a servo motor with the servo open-loop drive mode. Each list
 * then holds only the selected item, so each combo offers one choice. Any other control type
 * leaves both selections null and both lists empty. Assigning a selection later raises
 * PropertyChanged through SetProperty.
 */
using System.Collections.ObjectModel;
using FenveZa.Common.Devices;
using FenveZa.GuidedSetup.HVAC.Configuration;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Properties;
using FenveZa.GuidedSetup.Shared.Services.Motor;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using RENLEZA.Motors;

namespace FenveZa.GuidedSetup.HVAC.Services.Motor
{
    public sealed class MotorSelectionService : BindableBase, IMotorSelectionService<DriveModes, MotorType>
    {
        public ObservableCollection<EnumComboItemDataModel<DriveModes>> ItemsDriveModes { get; } =
            new ObservableCollection<EnumComboItemDataModel<DriveModes>>();

        public ObservableCollection<EnumComboItemDataModel<MotorType>> ItemsMotorTypes { get; } =
            new ObservableCollection<EnumComboItemDataModel<MotorType>>();

        /// <summary>
        /// The configuration is read once here. A later change to its motor control type does not
        /// rebuild the lists or selections.
        /// </summary>
        public MotorSelectionService(IPumpConfiguration pumpConfiguration)
        {
            switch (pumpConfiguration.CurrentMotorControlType)
            {
                case MotorControlType.InductionOpenLoop:
                    SelectedMotorType = DataTypeHelper.CreateEnumComboItemDataModel(MotorType.Induction,
                        Resources.MotorSelectionService_MotorType_Induction);
                    // The selection is a fresh item built here and then added to
                    // ItemsDriveModes, so it is the same instance as the item in that
                    // collection.
                    SelectedDriveMode = DataTypeHelper.CreateEnumComboItemDataModel(DriveModes.OpenLoop,
                        Resources.MotorSelectionService_DriveMode_OpenLoop);
                    break;
                case MotorControlType.PermanentMagnetSensorless:
                    SelectedMotorType = DataTypeHelper.CreateEnumComboItemDataModel(MotorType.Servo,
                        Resources.MotorSelectionService_MotorType_Servo);
                    SelectedDriveMode = DataTypeHelper.CreateEnumComboItemDataModel(DriveModes.ServoOpenLoop,
                        Resources.MotorSelectionService_DriveMode_RfcS);
                    break;
            }

            // Only the motor type is checked, because both cases of the switch set both selections
            // together. A non-null motor type therefore means the drive mode is set as well.
            if (SelectedMotorType != null)
            {
                ItemsMotorTypes.Add(SelectedMotorType);
                ItemsDriveModes.Add(SelectedDriveMode);
            }
        }

        /// <summary>
        /// A later assignment raises PropertyChanged, so bindings and the motor setup coordinator hear it.
        /// </summary>
        public EnumComboItemDataModel<DriveModes> SelectedDriveMode
        {
            get => _selectedDriveMode;
            set => SetProperty(ref _selectedDriveMode, value);
        }

        private EnumComboItemDataModel<DriveModes> _selectedDriveMode;

        /// <summary>
        /// Assignment does not touch ItemsMotorTypes. A value that is not already in the list stays
        /// out of it.
        /// </summary>
        public EnumComboItemDataModel<MotorType> SelectedMotorType
        {
            get => _selectedMotorType;
            set => SetProperty(ref _selectedMotorType, value);
        }

        private EnumComboItemDataModel<MotorType> _selectedMotorType;
    }
}
