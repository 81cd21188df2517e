/*
 * Builds the list of motors a user can pick for the connected drive and relays the picked motor as
 * an IMotor. When the base class asks for entities, the code first snapshots the drive's
 * capabilities. It then walks every known motor, keeps those whose type the drive supports and
 * that fit the stock/custom filter, and wraps each one in a MotorViewModel. Each wrapper's
 * Compatible flag is a second, stricter test against the same snapshot: the motor type for the
 * current drive mode, a voltage window and a current limit. The result is sorted by nominal
 * current, highest first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.MotorSetup.Models;
using FenveZa.MotorSetup.Strings;

namespace FenveZa.MotorSetup.ViewModels
{
    public class MotorSelectionViewModel : DatabaseSelectionViewModel<MotorViewModel>
    {
        #region Constructors

        public MotorSelectionViewModel()
        {
            // Set the FilterByEntryType to Motor filter database entries
            FilterByEntryType = MechanicalDeviceType.AllMotors;

            // The view model listens to its own change events so that a change to SelectedItem
            // also raises SelectedMotor, which bindings to SelectedMotor need.
            PropertyChanged += OnPropertyChanged;

            AssociationTitle = SR.MotorSelectionViewModel_MotorSelectionViewModel_AssociationTitle;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedItem"))
            {
                RaisePropertyChanged(nameof(SelectedMotor));
            }
        }
        #endregion

        #region Properties

        public IMotor SelectedMotor
        {
            get => SelectedItem?.Motor;
            // Assigning wraps the motor in a new MotorViewModel rather than looking up the
            // instance already in the list, so the selected item may not be reference-equal to any
            // list entry.
            set => SelectedItem = new MotorViewModel(value, AddEntityCommand, RemoveEntityCommand);
        }
        #endregion

        #region Helper methods
        protected override IEnumerable<MotorViewModel> AllEntityViewModels()
        {
            // This must run first: AddEntities calls MotorIsCompatibleWithDrive, which reads the
            // _driveCapabilities snapshot made here.
            RefreshDriveCapabilities();

            var entities = new List<MotorViewModel>();
            // This list ignores the drive mode and decides which motors appear at all. The
            // stricter, mode-specific list in DriveCapabilities only sets the Compatible flag.
            var compatibleMotors = DriveMotorCompatibilityAdvice.CompatibleMotorTypes(ConnectDevice.UnderlyingDevice).ToList();

            // When DatabaseEntries is null the result is empty. Otherwise the motors come from the
            // provider's AllMotors, not from DatabaseEntries.
            if (DatabaseEntries != null)
            {
                foreach (var motor in DeviceSupportProvider.MechanicalDeviceProvider.AllMotors)
                {
                    if (FilterByEntryType == MechanicalDeviceType.AllMotors || FilterByEntryType == motor.Type)
                    {
                        // Each motor is bound to the current drive before it is wrapped, so later
                        // reads of its values see that device.
                        motor.SetDevice(ConnectDevice.UnderlyingDevice);
                        // IsStock wins over IsCustom when both are set; when neither is set, every
                        // compatible motor is kept, stock or custom.
                        if (IsStock)
                        {
                            if (compatibleMotors.Contains(motor.Type) && !motor.IsCustom)
                            {
                                AddEntities(entities, motor);
                            }
                        }
                        else if (IsCustom)
                        {
                            if (compatibleMotors.Contains(motor.Type) && motor.IsCustom)
                            {
                                AddEntities(entities, motor);
                            }
                        }
                        else if (compatibleMotors.Contains(motor.Type))
                        {
                            AddEntities(entities, motor);
                        }
                    }
                }
            }
            // Sorting is descending, so a 10 A motor is listed before a 2.5 A one.
            return entities.OrderByDescending(motor => motor.Motor.CurrentNominal);
        }

        private void AddEntities(List<MotorViewModel> entities, IMotor motor)
        {
            entities.Add(new MotorViewModel(motor, AddEntityCommand, RemoveEntityCommand) { Compatible = MotorIsCompatibleWithDrive(motor) });
        }

        private DriveCapabilities _driveCapabilities;
        /// <summary>
        /// ConnectDevice may be null here; the snapshot is then built from a null drive and holds
        /// defaults.
        /// </summary>
        private void RefreshDriveCapabilities()
        {
            _driveCapabilities = new DriveCapabilities(ConnectDevice?.UnderlyingDevice);
        }

        private class DriveCapabilities
        {
            public bool Valid { get; }
            public IEnumerable<MechanicalDeviceType> SupportedMotorTypes { get; }
            public decimal CurrentSupplyLimit { get; }
            public int VoltageLowerLimit { get; }
            public int VoltageUpperLimit { get; }

            public DriveCapabilities(IDevice drive)
            {
                Valid = drive?.Classifier != null;
                // A drive with no mode falls back to the default DriveModes value before the
                // compatible types are looked up.
                SupportedMotorTypes = DriveMotorCompatibilityAdvice.CompatibleMotorTypes(drive, ((DriveModes?)drive?.Mode?.Value).GetValueOrDefault()).ToList();
                // RatedCurrentX10 is ten times the rated current, so scaling by 0.15 gives 1.5
                // times the rated current. For example, 100 gives a 15.0 A limit. With no model
                // the limit is 0, which fails every motor with a positive nominal current.
                CurrentSupplyLimit = (drive?.Model?.RatedCurrentX10 ?? 0) * 0.15M;
                VoltageLowerLimit = DriveMotorCompatibilityAdvice.DriveMotorVoltageLowerLimit(drive?.Model);
                VoltageUpperLimit = DriveMotorCompatibilityAdvice.DriveMotorVoltageUpperLimit(drive?.Model);
            }
        }

        private bool MotorIsCompatibleWithDrive(IMotor motor)
        {
            // The local functions read the snapshot lazily and are only called after the null
            // guard below.
            bool MotorTypeIsSuitableForDriveMode() => _driveCapabilities.SupportedMotorTypes.Contains(motor.Type);
            bool MotorVoltageIsSuitableForDrive() => _driveCapabilities.VoltageLowerLimit <= motor.Voltage && motor.Voltage <= _driveCapabilities.VoltageUpperLimit;
            bool MotorCurrentIsSuitableForDrive() => motor.CurrentNominal <= _driveCapabilities.CurrentSupplyLimit;
            bool DriveCapabilitesAreInvalid() => motor == null || _driveCapabilities == null;

            // A null motor, or a null snapshot because entities were never built, counts as
            // incompatible.
            if (DriveCapabilitesAreInvalid())
            {
                return false;
            }

            // The checks run in this order and stop at the first failure. Both voltage bounds are
            // inclusive: with limits 200 and 480, a 480 V motor passes and a 481 V motor fails.
            return MotorTypeIsSuitableForDriveMode()
                && MotorVoltageIsSuitableForDrive()
                && MotorCurrentIsSuitableForDrive();
        }
        #endregion
    }
}
