/*
 * Offers the motor types and drive modes a user can pick for the connected drive, filtered by a
 * table mapping drive family and drive mode to supported motor types. On construction it lists
 * every motor type supported by any available mode of this family and picks a default, which
 * triggers building the drive-mode list. Choosing a motor type rebuilds that list with the modes
 * supporting it and preselects the drive's current user mode; choosing a drive mode asks the drive
 * mode service to switch when it differs from the device's mode. Both lists are observable
 * collections for binding.
 */
using FenveZa.Common.Devices;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Repositories;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
using FenveZa.GuidedSetup.Shared.Services.Motor;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using RENLEZA.Motors;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.Motor
{
    public sealed class MotorSelectionService : BindableBase, IMotorSelectionService<DriveModes, MotorType>, INotifyPropertyChanged
    {
        /// <summary>
        /// Its value is used only as the key when asking the cached repository for the user drive
        /// mode parameter.
        /// </summary>
        private enum UserDriveModeField
        {
            UserDriveMode = 0x0000
        }

        private readonly IConnectDevice _connectDevice;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IDriveModeService _driveModeService;
        /// <summary>
        /// Loaded once in the constructor; later repository changes are not seen.
        /// </summary>
        private readonly List<DriveModeMotorTypeMap> _modeMotorTypeMaps;
        /// <summary>
        /// Read once; every filter below matches map rows against this family.
        /// </summary>
        private readonly int _currentDriveFamilyId;
        private EnumComboItemDataModel<DriveModes> _selectedDriveMode;
        private EnumComboItemDataModel<MotorType> _selectedMotorType;

        public ObservableCollection<EnumComboItemDataModel<DriveModes>> ItemsDriveModes { get; } =
            new ObservableCollection<EnumComboItemDataModel<DriveModes>>();

        public ObservableCollection<EnumComboItemDataModel<MotorType>> ItemsMotorTypes { get; } =
            new ObservableCollection<EnumComboItemDataModel<MotorType>>();

        public MotorSelectionService(IConnectDevice connectDevice,
            ICachedParameterRepository cachedParameterRepository,
            IDriveModeService driveModeService,
            IParameterMapDataRepository dataRepository)
        {
            _connectDevice = connectDevice;
            _cachedParameterRepository = cachedParameterRepository;
            _driveModeService = driveModeService;
            _currentDriveFamilyId = connectDevice.Classifier.Family.Value;
            _modeMotorTypeMaps = dataRepository.GetDriveModeMotorTypeMap().ToList();

            // Must run after all fields are set, because selecting the default motor type
            // immediately builds the drive-mode list through the SelectedMotorType setter.
            SetMotorTypes();
        }

        private void SetMotorTypes()
        {
            var driveModes = _driveModeService.AvailableDriveModes;

            // Keeps rows for this family whose mode is available, takes each motor type flagged
            // true and removes duplicates: two modes both supporting Permanent give one Permanent
            // entry, in first-seen order.
            var motorTypes = _modeMotorTypeMaps
                .Where(x => x.DriveFamilyID == _currentDriveFamilyId && driveModes.Contains(x.DriveMode))
                .SelectMany(x => x.MotorTypeMap.Where(m => m.Value))
                .GroupBy(x => x.Key)
                .Select(x => x.Key)
                .ToList();

            ItemsMotorTypes.AddRange(motorTypes.Select(x => DataTypeHelper.CreateEnumComboItemDataModel(x)));

            // Prefers Asynchronous in open loop mode, otherwise Permanent; First throws
            // unless a Permanent entry is offered.
            SelectedMotorType = ItemsMotorTypes.FirstOrDefault(
                                    x => x.Item == (_connectDevice.Mode.Value == (long)DriveModes.OpenLoop
                                        ? MotorType.Asynchronous
                                        : MotorType.Permanent)) ??
                                ItemsMotorTypes.First(x => x.Item == MotorType.Permanent);
        }

        public EnumComboItemDataModel<DriveModes> SelectedDriveMode
        {
            get => _selectedDriveMode;
            set
            {
                // A null value, as set when no mode fits the motor type, leaves the drive
                // untouched.
                SetProperty(ref _selectedDriveMode, value, nameof(SelectedDriveMode), () =>
                {
                    if(value != null)
                        SetDriveMode(value.Item);
                });
            }
        }

        public EnumComboItemDataModel<MotorType> SelectedMotorType
        {
            get => _selectedMotorType;
            set
            {
                SetProperty(ref _selectedMotorType, value, nameof(SelectedMotorType), () =>
                {
                    if (value == null)
                        return;

                    // Each new motor type rebuilds the drive-mode list, which sets
                    // SelectedDriveMode and so can change the drive's mode.
                    SetDriveMode();
                });
            }
        }

        private void SetDriveMode()
        {
            if (SelectedMotorType == null)
            {
                return;
            }

            var driveModes = _driveModeService.AvailableDriveModes;

            // Same filter as SetMotorTypes, plus the row must support the selected motor type;
            // distinct modes keep first-seen order.
            var modeCaptionList = _modeMotorTypeMaps
                .Where(x => x.DriveFamilyID == _currentDriveFamilyId && driveModes.Contains(x.DriveMode) && x.MotorTypeMap[SelectedMotorType.Item])
                .Select(y => y.DriveMode)
                .GroupBy(z => z)
                .Select(z => z.Key)
                .ToList();

            // reset drive modes for the selected motor type
            if (modeCaptionList.Any())
            {
                var userDriveModeParameter = _cachedParameterRepository.Parameter(UserDriveModeField.UserDriveMode);
                // Captions come from the parameter's mnemonic list keyed by value; if the
                // parameter is not found, the empty map makes every entry fall back to its enum
                // name.
                var mnemonicCaptionList =
                    userDriveModeParameter?.MnemonicCaptionList.ToDictionary(x => (DriveModes) (int) x.Value, x => x.Name) ??
                    new Dictionary<DriveModes, string>();

                ItemsDriveModes.Reset(modeCaptionList.Select(x =>
                    DataTypeHelper.CreateEnumComboItemDataModel(x,
                        mnemonicCaptionList.ContainsKey(x) ? mnemonicCaptionList[x] : x.ToString())));

                // Preselects the mode matching the parameter's current value, else the first
                // listed mode; the setter may then switch the drive.
                SelectedDriveMode =
                    ItemsDriveModes.FirstOrDefault(i => (int) i.Item == userDriveModeParameter?.Value.AsInt) ??
                    ItemsDriveModes.FirstOrDefault();

                return;
            }

            // No mode supports this motor type, so the list empties and the selection clears,
            // which the drive-mode setter ignores.
            ItemsDriveModes.Clear();
            SelectedDriveMode = null;
        }

        private void SetDriveMode(DriveModes driveMode)
        {
            // Compared as ints so that only a real difference sends a change request.
            if ((int)_connectDevice.Mode.Value != (int)driveMode)
                _driveModeService.ChangeDriveMode(driveMode);
        }
    }
}
