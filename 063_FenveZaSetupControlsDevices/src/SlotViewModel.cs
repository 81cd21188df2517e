/*
 * Wraps one slot of a drive for a view: it lists the options the slot can take, tracks the chosen
 * one and writes each choice back through DeviceServices.SetSlotDevice. Choosing a new option
 * while one is set first runs the project's remove command, and the choice is stored only if that
 * leaves the slot empty. Available options are reduced to the newest version of each non-safety
 * module, with safety modules sorted by firmware version and appended, and the installed module is
 * kept in place of its newer entry. Online-state changes of the drive refresh ShowFirmwareVersion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using static FenveZa.Setup.Core;
using FenveZa.Setup.ViewModels;
using FenveZa.Slots;

namespace FenveZa.Setup.Controls.Devices
{
    /// <summary>
    /// View model to wrap an option slot of a drive.
    /// </summary>
    public class SlotViewModel : PropertyChangedBase
    {
        #region Properties

        /// <summary>
        /// Reads the online state from the slot's ParentDevice, not from Drive.
        /// </summary>
        public bool ShowFirmwareVersion => Slot.Device != null && Slot.ParentDevice.OnlineState == OnlineState.Online;

        public ISlot Slot { get; }

        public IDevice Drive { get; }

        private string _optionHelpId;

        public string OptionHelpId
        {
            get => _optionHelpId;
            private set
            {
                if (value == this._optionHelpId) return;

                _optionHelpId = value;
                OnPropertyChanged("OptionHelpId");
            }
        }

        private IEnumerable<IClassifier> _availableOptions;
        public IEnumerable<IClassifier> AvailableOptions
        {
            get => _availableOptions;
            private set
            {
                if (Equals(value, _availableOptions)) return;

                _availableOptions = value;
                OnPropertyChanged("AvailableOptions");
            }
        }

        private IEnumerable<IClassifier> _availableDeviceVersions;
        private IClassifier _selectedOption;

        public IEnumerable<IClassifier> AvailableOptionVersions
        {
            get => _availableDeviceVersions;
            private set
            {
                if (Equals(value, _availableDeviceVersions)) return;

                _availableDeviceVersions = value;
                OnPropertyChanged("AvailableOptionVersions");
            }
        }

        /// <summary>
        /// Shares its backing field with SelectedOption, so setting it goes through that setter and
        /// runs the removal, write-back and version-list refresh.
        /// </summary>
        public IClassifier SelectedOptionVersion
        {
            get => _selectedOption;
            set
            {
                if (Equals(value, _selectedOption)) return;

                SelectedOption = value;
            }
        }

        /// <summary>
        /// Gets or sets the device behind the slot
        /// </summary>
        public IClassifier SelectedOption
        {
            get => _selectedOption;
            set
            {
                if (object.Equals(value, _selectedOption)) return;

                bool operationSuccessful = true;
                // Removal runs only when an option is replaced by another; setting null, as
                // OnClearSlot does after its own removal, skips it.
                if (_selectedOption != null && value != null)
                {
                    // if a module is currently installed in this slot and we try to replace it, then remove it first
                    operationSuccessful = RemoveOption();
                }

                if (operationSuccessful)
                {
                    _selectedOption = value;

                    // Runs for null as well, so clearing the selection also clears the drive's
                    // slot.
                    DeviceServices.SetSlotDevice(this.Drive, Slot.Number, value);

                    SetHelpId();
                    OnPropertyChanged("SelectedOption");
                    OnPropertyChanged("CanRemove");

                    // The version list is rebuilt, newest firmware first, only when
                    // ShowAvailableVersions is true; it becomes null when GetDeviceVersions
                    // returns null.
                    if (ShowAvailableVersions)
                    {
                        // update product variant list
                        AvailableOptionVersions = DeviceServices.GetDeviceVersions(this.SelectedOption)
                            ?.OrderByDescending(v => v.FirmwareVersion);
                        // SelectedOptionVersion reads the same field, so the view is told it
                        // changed too.
                        OnPropertyChanged("SelectedOptionVersion");
                    }
                }
            }
        }

        public bool CanChange => Slot.SlotType == SlotType.User;

        public bool CanRemove => CanChange && Slot.Device != null;

        private bool _isDebug;

        public bool ShowAvailableVersions
        {
            get => _isDebug;
        }

        public bool CanSelectAvailableVersion
        {
            // Versions can be picked only in user slots and never for a safety module.
            get => !IsSafetyModule(SelectedOption) && CanChange;
        }

        #endregion

        #region Commands

        public ICommand ClearSlotCommand { get; }

        public ICommand SelectedOptionChangedCallback { get; }

        #endregion

        #region Constructors

        public SlotViewModel(IDevice drive, ISlot slot)
        {
            Slot = slot;
            Drive = drive;

            // At this point _selectedOption is still null, so no removal runs and the slot's
            // current classifier is written back to the drive.
            SelectedOption = slot.Device?.Classifier;
            Drive.OnlineStateChanged += DriveOnOnlineStateChanged;

            // Passing the installed option keeps its version in the list even when a newer one
            // exists.
            AvailableOptions = FilterAvailableToLatestVersion(slot.Available, SelectedOption);
            ClearSlotCommand = new DelegateCommand(OnClearSlot);

            SelectedOptionChangedCallback = new DelegateCommand<object>(OnSelectedOptionChangedCallback);

            OnPropertyChanged("ShowFirmwareVersion");
        }

        /// <summary>
        /// When the combo box's SelectedItem and SelectedValue are both classifiers but differ,
        /// SelectedValue is set to the item to bring them back in line. Any other parameter, an
        /// empty list or a non-classifier value leaves it untouched.
        /// </summary>
        private void OnSelectedOptionChangedCallback(object parameter)
        {
            var comboBox = parameter as ComboBox;

            if (comboBox != null)
            {
                if (comboBox.Items?.Count > 0)
                {
                    var selectedItem = comboBox.SelectedItem as IClassifier;

                    if (selectedItem != null)
                    {
                        var selectedValue = comboBox.SelectedValue as IClassifier;

                        if (selectedValue != null)
                        {
                            if (!selectedItem.Equals(selectedValue))
                            {
                                comboBox.SelectedValue = selectedItem;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Methods

        private void OnClearSlot()
        {
            // The selection is cleared only when removal succeeded and the slot is empty. The list
            // is then rebuilt with no current option, so it shows only the newest versions.
            if (RemoveOption() && Slot.Device == null)
            {
                SelectedOption = null;
                AvailableOptions = FilterAvailableToLatestVersion(Slot.Available, SelectedOption);
            }
        }

        /// <summary>
        /// Returns false when the command is not found or the slot is already empty. Otherwise it
        /// returns whether the slot is empty after the command has run, so a refused CanExecute
        /// also gives false.
        /// </summary>
        private bool RemoveOption()
        {
            var command = CommandProvider.GetCommand("RemoveOptionModuleInProjectCommand");

            if (command != null && Slot.Device != null)
            {
                if (command.Command.CanExecute(Slot))
                {
                    command.Command.Execute(Slot);
                }
            }
            else
            {
                return false;
            }

            return Slot.Device == null;
        }

        private void DriveOnOnlineStateChanged(object sender, OnlineState state)
        {
            OnPropertyChanged("ShowFirmwareVersion");
        }

        private void SetHelpId()
        {
            // A device name "AB/12" gives "AB12"; a missing option or name gives an empty string.
            OptionHelpId = SelectedOption?.DeviceName?.Replace("/", string.Empty) ?? string.Empty;
        }

        private bool IsSafetyModule(IClassifier classifier)
        {
            return Products.IsFamily(classifier, Families.SafetyController);
        }

        /// <summary>
        /// Example: available [A v1, A v3, B v2, S fw1, S fw2], with S a safety module. A v3
        /// replaces A v1 at index 0, giving [A v3, B v2], and then [S fw2, S fw1] is appended.
        /// Because the comparison is strictly greater, the earlier of two equal versions is kept.
        /// </summary>
        private IEnumerable<IClassifier> FilterAvailableToLatestVersion(IEnumerable<IClassifier> available, IClassifier current)
        {
            var filtered = new List<IClassifier>();
            var filteredSafety = new List<IClassifier>();

            foreach (IClassifier classifier in available)
            {
                if (IsSafetyModule(classifier))
                {
                    filteredSafety.Add(classifier);

                }
                else
                {
                    var classifierIgnoringVersion = filtered.FirstOrDefault(c => c.EqualsIgnoreVersion(classifier));

                    if (classifierIgnoringVersion == null)
                    {
                        filtered.Add(classifier);
                    }
                    else if (classifier.Version.Value > classifierIgnoringVersion.Version.Value)
                    {
                        int index = filtered.IndexOf(classifierIgnoringVersion);
                        filtered.Remove(classifierIgnoringVersion);
                        filtered.Insert(index, classifier);
                    }

                }
            }

            // Order safety modules by latest firmware version first
            var orderedSafety = filteredSafety.OrderByDescending(m => m.FirmwareVersion).ToList();

            // Puts safety modules at the end of the list
            filtered.AddRange(orderedSafety);

            // A safety module as current leaves the list as built. For example, current A v1 with
            // the list above replaces A v3 at index 0. If no entry matches the current module
            // ignoring version, IndexOf(null) gives -1 and the list is reduced to the current
            // module alone.
            if (current != null && !IsSafetyModule(current))
            {
                // Ensures that the current module is in the filtered list, even if it's an older version
                var classifierIgnoringVersion = filtered.FirstOrDefault(c => c.EqualsIgnoreVersion(current));
                var indexOfClassifier = filtered.IndexOf(classifierIgnoringVersion);

                // If the classifier was found, then replace it with the current classifier
                if (classifierIgnoringVersion != null && indexOfClassifier != -1)
                {
                    filtered.Remove(classifierIgnoringVersion);
                    filtered.Insert(indexOfClassifier, current);
                }
                // It wasn't found; clear everything and add it to the list
                else
                {
                    filtered.Clear();
                    filtered.Add(current);
                }
            }

            return filtered;
        }

        #endregion
    }
}
