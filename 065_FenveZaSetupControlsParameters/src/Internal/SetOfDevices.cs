/*
 * Holds the selection state for choosing a parameter, and optionally a single bit of it, from the
 * drive devices in Devices, and raises property-change notifications so bound views refresh.
 * Setting SelectedParameter finds the device with the same classifier and slot, then matches menu
 * number and parameter number inside that device's menus and records them as the device's selected
 * menu and parameter. The display strings are computed from SelectedDevice's selected parameter,
 * while the bit list and the summary line are computed from LastSelectedParameter. Bit state lives
 * in _bit and the list in _bits, which is rebuilt on every read of Bits. RefreshSubscribers
 * re-raises the derived properties after the device changes.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.Parameters.Properties;
using FenveZa.Setup.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace FenveZa.Setup.Controls.Parameters.Internal
{
    public class SetOfDevices : PropertyChangedBase
    {
        /// <summary>
        /// When false, SelectedParameter refuses any parameter whose menu sits on a nonzero slot
        /// and clears the selection instead.
        /// </summary>
        public bool OptionsSupported { get; set; }

        DeviceOnDrive _selectedDevice;
        /// <summary>
        /// Null means no bit state, -1 means the whole value, and 0 upward is a bit index; Bit,
        /// Bits and SelectedBitValue all share it.
        /// </summary>
        int? _bit;

        bool _bitSelectionSupported;
        IParameter _lastSelectedParameter;
        string _unselectedString;

        public ObservableCollection<DeviceOnDrive> Devices { get; } = new ObservableCollection<DeviceOnDrive>();

        public bool BitSelectionSupported
        {
            get => _bitSelectionSupported;
            set
            {
                if (_bitSelectionSupported != value)
                {
                    _bitSelectionSupported = value;
                    OnPropertyChanged(nameof(BitSelectionSupported));
                    // BitsVisible is computed from this flag, so its change is raised as well.
                    OnPropertyChanged(nameof(BitsVisible));
                }
            }
        }

        /// <summary>
        /// Cleared and refilled in place on each read of Bits, so bound views keep the same
        /// collection instance.
        /// </summary>
        private ObservableCollection<string> _bits = new ObservableCollection<string>();
        
        public DeviceOnDrive SelectedDevice
        {
            get => _selectedDevice;
            set
            {
                _selectedDevice = value;
                OnPropertyChanged(nameof(SelectedDevice));

                // A new device changes every derived display string, so all of them are raised
                // again.
                RefreshSubscribers();
            }
        }
        public IParameter SelectedParameter
        {
            get => SelectedDevice?.SelectedParameter?.Param;
            set
            {
                //Clear Bit 
                if (SelectedParameter is not null)
                {
                    // A bit chosen for the previous parameter is reset to the whole value (-1)
                    // before the new one is applied. A first selection leaves _bit as it is.
                    Bit = -1;
                }

                //Deselect the current device and parameter if we're nulling
                if (value == null)
                {
                    // Nulling falls back to the first device with no parameter selected, or to no
                    // device when the list is empty; the field is set directly and the refresh is
                    // raised once the parameter is cleared.
                    _selectedDevice = Devices.Any() ? Devices[0] : null;

                    if (_selectedDevice != null)
                    {
                        _selectedDevice.SelectedParameter = null;
                    }

                    LastSelectedParameter = null;
                    OnPropertyChanged(nameof(SelectedDevice));
                    RefreshSubscribers();
                }
                //Only allow Parameter Host as soon as some kind of Options is selected
                else if (!OptionsSupported && value.ParentMenu.SlotNumber != 0)
                {
                    // A slot parameter while options are unsupported is handled exactly like
                    // clearing: first device, no parameter, no last-selected parameter.
                    _selectedDevice = Devices.Any() ? Devices[0] : null;

                    if (_selectedDevice != null)
                    {
                        _selectedDevice.SelectedParameter = null;
                    }

                    LastSelectedParameter = null;
                    OnPropertyChanged(nameof(SelectedDevice));
                    RefreshSubscribers();
                }
                else
                {
                    //Determine a match
                    IDevice matchingDevice = value?.ParentMenu?.ParentDevice;

                    if (matchingDevice != null)
                    {
                        //Loop through our device collection and attempt to find
                        //a match to update our deviceWithSlot collection
                        foreach (var d in Devices)
                        {
                            // LastSelectedParameter is updated only when Devices holds at least
                            // one entry; Bits and SingleLineSummary are computed from it.
                            LastSelectedParameter = value;

                            // A device matches when its classifier is equal and its Slot equals
                            // the parent device's SlotNumber; the loop stops at the first match.
                            if (d.ConnectDevice.Classifier.Equals(matchingDevice.Classifier) && d.Slot == matchingDevice.SlotNumber)
                            {
                                // If the matching device has no menu and parameter with these
                                // numbers, null comes back and SelectedDevice becomes null.
                                DeviceOnDrive deviceOnDrive = MatchParameterToDevice(d, value);

                                SelectedDevice = deviceOnDrive;

                                break;
                            }
                        }
                    }
                }

                // These two are raised in every branch, including the refused and cleared ones.
                OnPropertyChanged(nameof(SelectedParameter));
                OnPropertyChanged(nameof(SingleLineSummary));
            }
        }

        public IParameter LastSelectedParameter
        {
            get => _lastSelectedParameter;
            set
            {
                // An equal value returns early, so Bits and BitsVisible are not raised again.
                if (Equals(value, _lastSelectedParameter))
                {
                    return;
                }

                _lastSelectedParameter = value;
                OnPropertyChanged(nameof(LastSelectedParameter));
                OnPropertyChanged(nameof(Bits));
                OnPropertyChanged(nameof(BitsVisible));
            }
        }

        public SelectorMenu SelectedMenu
        {
            get => SelectedDevice?.SelectedMenu;
            set
            {
                //Determine a match
                IDevice matchingDevice = value?.ConnectMenu.ParentDevice;

                if (matchingDevice != null)
                {
                    //Loop through our device collection and attempt to find
                    //a match to update our menu
                    foreach (var d in Devices)
                    {
                        if (d.ConnectDevice.Classifier.Equals(matchingDevice.Classifier) && d.Slot == matchingDevice.SlotNumber)
                        {
                            //Assign the new value
                            d.SelectedMenu = value;
                        }
                    }
                }

                OnPropertyChanged("SelectedMenu");
            }
        }

        /// <summary>
        /// Finds the menu whose Number equals the parameter's MenuNumber, then the parameter with
        /// the same Number inside it, for example menu 5 then parameter 12. It sets both on the
        /// device and returns that device. Null comes back when either argument is null or no pair
        /// matches.
        /// </summary>
        static DeviceOnDrive MatchParameterToDevice(DeviceOnDrive device, IParameter parameter)
        {
            if (device != null && parameter != null)
            {
                //Search menus for a matching menu number
                foreach (var menu in device.Menus)
                {
                    //We found a match to our menu number
                    if (parameter.MenuNumber == menu.Number)
                    {
                        //Search parameters for a match to the parameter number
                        foreach (var param in menu.Parameters())
                        {
                            //We found a match to our parameter number, let's make the updates to our device and return it back
                            if (param.Number == parameter.Number)
                            {
                                device.SelectedMenu = menu;
                                device.SelectedParameter = param;

                                return device;
                            }
                        }
                    }
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// Raising Bits makes bound views read it again, which rebuilds _bits for the current
        /// LastSelectedParameter.
        /// </summary>
        public void RefreshSubscribers()
        {
            OnPropertyChanged("DeviceNameWithSlot");
            OnPropertyChanged("SingleLineSummary");
            OnPropertyChanged("ParameterNameAndNumber");
            OnPropertyChanged("SelectedLine1");
            OnPropertyChanged("SelectedLine2");
            OnPropertyChanged("Bits");
            OnPropertyChanged("Bit");
            OnPropertyChanged("SelectedBitTooltip");
            OnPropertyChanged("SelectedBitValue");
            OnPropertyChanged("BitsVisible");
            OnPropertyChanged(nameof(SelectedMenu));
            OnPropertyChanged(nameof(SelectedParameter));

        }

        /// <summary>
        /// Examples: null gives an empty string, -1 gives SR.AllBits, and 3 gives "B3".
        /// </summary>
        string BitToString(int? bit)
        {
            if (!bit.HasValue)
            {
                return string.Empty;
            }

            var bitString = SR.AllBits;

            if (bit >= 0)
                bitString = "B" + bit.ToString();

            return bitString;
        }

        /// <summary>
        /// Examples: "B12" gives 12, while "" or "X3" gives -1. A bare "B" gives 0, because the
        /// failed TryParse leaves its output at 0.
        /// </summary>
        int StringToBit(string bitString)
        {
            if (string.IsNullOrEmpty(bitString) || !bitString.StartsWith("B"))
            {
                return -1;
            }

            int.TryParse(bitString.Replace("B", ""), out var bit);

            return bit;
        }



        public ObservableCollection<string> Bits
        {
            get
            {
                // Captures _bit before the list is rebuilt.
                var bit = _bit;
                _bits.Clear();

                var actualParam = LastSelectedParameter;

                if (actualParam != null)
                {
                    // With a parameter present, the whole-value entry always comes first. A
                    // suitable 8-bit parameter yields 9 entries (SR.AllBits, B0 to B7); an
                    // unsuitable one yields just 1.
                    _bits.Add(BitToString(-1));

                    if (IsSuitableBitParameter(actualParam))
                    {
                        for (var b = 0; b < actualParam.Size; b++)
                        {
                            _bits.Add(BitToString(b));
                        }
                    }
                }

                //Maintain bit state
                if (bit.HasValue)
                {
                    if (_bits.Count >= bit)
                    {
                        _bit = bit;
                    }
                }

                return _bits;
            }
        }


        public int? Bit
        {
            // Reports -1 whenever bit selection is off, whatever _bit holds.
            get { return BitSelectionSupported ? _bit : -1; }
            set
            {
                if (value != _bit)
                {
                    _bit = value;
                    OnPropertyChanged(nameof(Bit));
                    OnPropertyChanged(nameof(SelectedBitValue));
                    OnPropertyChanged(nameof(SelectedBitTooltip));
                }
            }
        }

        public string SelectedBitValue
        {
            get
            {
                // A null or negative bit shows as empty; 3 shows as "B3".
                if (!Bit.HasValue || Bit < 0)
                {
                    return string.Empty;
                }

                return BitToString(_bit);
            }
            set
            {
                // "B3" sets Bit to 3. Any string not starting with "B" selects the whole value
                // (-1).
                var bit = StringToBit(value);

                if (bit != _bit)
                {
                    Bit = bit;

                    OnPropertyChanged(nameof(SelectedBitValue));
                    OnPropertyChanged(nameof(SelectedBitTooltip));
                    OnPropertyChanged(nameof(Bit));
                }
            }
        }



        /// <summary>
        /// Examples: null or -1 gives SR.WholeValueSelected, and 5 gives SR.Bit followed by " 5".
        /// </summary>
        public string SelectedBitTooltip => Bit is null or -1 
            ? SR.WholeValueSelected 
            : SR.Bit + " " + Bit;

        /// <summary>
        /// Counts the list as left by the last read of Bits. More than one entry means at least one
        /// bit entry exists beside the whole-value entry.
        /// </summary>
        public bool BitsVisible => BitSelectionSupported && _bits.Count > 1;

        public string UnselectedString
        {
            // Never returns null, even when nothing has been assigned.
            get => _unselectedString ?? string.Empty;
            set
            {
                if (value == _unselectedString)
                {
                    return;
                }

                _unselectedString = value;
                OnPropertyChanged(nameof(UnselectedString));
            }
        }

        public string SingleLineSummary
        {
            get
            {
                var lastSelected = LastSelectedParameter;
                // A parameter with menu 0 and number 0 counts as unselected, so the fallback text
                // is shown.
                if (lastSelected != null && (lastSelected.MenuNumber > 0 || lastSelected.Number > 0))
                {
                    return lastSelected.Identifier + " " + lastSelected.Caption;
                }

                return 
                    UnselectedString is not null and not ""
                    ? UnselectedString 
                    : SR.CLICK_TO_SELECT_PARAMETER;
            }
        }

        /// <summary>
        /// Example: a device at slot 0 gives "Name.MenuName", and one at slot 2 gives "Name (Slot
        /// 2).MenuName".
        /// </summary>
        public string SelectedLine1 =>
            SelectedDevice?.SelectedParameter != null
                ? $"{SelectedDevice.Name}{(SelectedDevice.Slot == 0 ? "." : " (Slot " + SelectedDevice.Slot + ").")}{SelectedDevice.SelectedParameter.MenuName}"
                : "";

        /// <summary>
        /// Example: menu 5, parameter 12 at slot 0 gives "M05.012 Name"; at slot 2 it gives "Slot
        /// 2.M05.012 Name".
        /// </summary>
        public string SelectedLine2 =>
            SelectedDevice?.SelectedParameter != null
                    ? (SelectedDevice.Slot != 0 ? $"Slot {SelectedDevice.Slot}." : "") +
                      $"M{SelectedDevice.SelectedParameter.MenuNumber:00}.{SelectedDevice.SelectedParameter.Number:000}" + " " +
                      SelectedDevice.SelectedParameter.Name
                    : "Name & Number";

        public string DeviceNameWithSlot =>
            SelectedDevice?.SelectedParameter != null
                ? SelectedDevice.SelectedParameter.DeviceNameWithSlot
                : "Device & Slot";

        public string ParameterNameAndNumber =>
            SelectedDevice?.SelectedParameter != null
                ? SelectedDevice.SelectedParameter.ParameterNameAndNumber
                : "Name & Number";

        public void ResetSelection()
        {
            // Clearing selects the first device with no parameter and nulls LastSelectedParameter,
            // so the Bits read below yields an empty list before it is cleared.
            SelectedParameter = null;

            Bits.Clear();
            Bit = -1;

            RefreshSubscribers();
        }

        /// <summary>
        /// Display format 4 is accepted before any other check. For example, a mnemonic or 1-wide
        /// parameter with that format still qualifies. Otherwise the parameter needs no mnemonic,
        /// zero precision and a size above 1.
        /// </summary>
        private static bool IsSuitableBitParameter(IParameter selectorParameter)
        {
            //Filter Value transformed into Bit map
            if (selectorParameter.DisplayFormat == 4)
            {
                return true;
            }

            //Don't support bitmapped for mnemonic parameters
            if (selectorParameter.Mnemonic)
            {
                return false;
            }

            //Don't support bitmapped for parameters with a precision value
            if (selectorParameter.Precision > 0)
            {
                return false;
            }

            //Don't support bitmpapped if the size is less than or equal to 1
            return selectorParameter.Size > 1;
        }
    }
}
