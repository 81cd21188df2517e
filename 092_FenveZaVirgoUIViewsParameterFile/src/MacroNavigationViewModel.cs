/*
 * Keeps a dropdown of menus for the editor's current device, and a list of the chosen menu's
 * visible parameters, in step with a parameter file. Setting ParameterFile subscribes to the
 * file's OptionChanged event and rebuilds first the menu list, then the parameter list. An option
 * change does the same after dropping the parameter selection. The menu list takes the device's
 * own menus and then the menus of devices fitted in its slots, and keeps the previous choice while
 * it is still listed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Services.Devices.Extension;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Slots;
using FenveZa.Virgo.UI.Views.ParameterFileEditor.Properties;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels
{
    public class MacroNavigationViewModel : ViewModelBase
    {
        /// <summary>
        /// Entry in MenuSelector; the owning device is kept with the menu so SelectedOption can
        /// report which slot the chosen menu comes from.
        /// </summary>
        public struct MenuSelectorItem
        {
            public string DisplayText { get; set; }
            public IDevice Device { get; set; }
            public IMenu Menu { get; set; }

            public override string ToString()
            {
                return DisplayText;
            }

            /// <summary>
            /// Two items are equal when they hold the same Device and Menu references; DisplayText
            /// is ignored. RebuildMenuSelection relies on this through Contains to tell whether the
            /// previous choice survived a rebuild.
            /// </summary>
            public override bool Equals(object obj)
            {
                return obj is MenuSelectorItem?((MenuSelectorItem) obj).Device == Device &&
                       ((MenuSelectorItem) obj).Menu == Menu:false;
            }

            public override int GetHashCode()
            {
                return DisplayText != null ? DisplayText.GetHashCode() : default(int);
            }
        }

        /// <summary>
        /// Slot devices whose family value equals this contribute no menus to the list.
        /// </summary>
        private const int PrimaryOptionFamilyValue = 500;

        private IExtendedParameterFile _parameterFile;
        protected ParFileEditorViewModel _mainViewModel;

        /// <summary>
        /// The same collection instance is cleared and refilled on each rebuild, so bound views see
        /// item changes rather than a new object.
        /// </summary>
        private readonly ObservableCollection<MenuSelectorItem> _menuSelector = new ObservableCollection<MenuSelectorItem>();

        private IEnumerable<IParameter> _parameters;
        private MenuSelectorItem _currentMenuItem;
        private IList _selectedParameters;

        /// <summary>
        /// Read on every rebuild, so it follows whichever device the main view model currently
        /// shows.
        /// </summary>
        protected virtual IDevice Device
        {
            get { return _mainViewModel.ViewDevice; }
        }

        public IEnumerable<MenuSelectorItem> MenuSelector
        {
            get { return _menuSelector; }
        }

        public IExtendedParameterFile ParameterFile
        {
            get { return _parameterFile; }
            set
            {
                if (_parameterFile != null)
                {
                    _parameterFile.OptionChanged -= OnParameterFileOptionChanged;
                }

                _parameterFile = value;

                _parameterFile.OptionChanged += OnParameterFileOptionChanged;

                // The menu list is rebuilt first because it may change _currentMenuItem, which
                // RebuildParameterList reads.
                RebuildMenuSelection();
                RebuildParameterList();
            }
        }

        public MenuSelectorItem SelectedMenu
        {
            get
            {
                // Falls back to the first entry when nothing has been chosen yet and stores it, so
                // later reads return the same item.
                if (_currentMenuItem.Menu == null && _menuSelector.Count > 0)
                {
                    _currentMenuItem = _menuSelector[0];
                }

                return _currentMenuItem;
            }

            set
            {
                // Only the menu reference is compared; choosing an item with the same menu does
                // nothing, and the setter raises no notification of its own.
                if (_currentMenuItem.Menu != value.Menu)
                {
                    _currentMenuItem = value;
                    RebuildParameterList();
                }
            }
        }

        public IEnumerable<IParameter> Parameters
        {
            get { return _parameters; }
        }

        public IList SelectedParameters
        {
            get { return _selectedParameters; }
            set { _selectedParameters = value; }
        }

        /// <summary>
        /// Sets whether menu zero is visible when this subview is displayed.
        /// </summary>
        public bool ShowDriveMenuZero { get; set; }

        public MacroNavigationViewModel(ParFileEditorViewModel mainViewModel, IExtendedParameterFile parameterFile)
        {
            // Must be assigned before ParameterFile, whose setter rebuilds the menus through
            // Device, which reads _mainViewModel.
            _mainViewModel = mainViewModel;

            ParameterFile = parameterFile;
        }

        internal int SelectedOption
        {
            // Slot number of the device owning the chosen menu, or 0 when no item has been chosen.
            get { return _currentMenuItem.Device == null ? 0 : _currentMenuItem.Device.SlotNumber; }
        }

        private void OnParameterFileOptionChanged(object sender, OptionChangedEventArgs e)
        {
            // Drops the parameter selection, since the parameter list is replaced below.
            _selectedParameters = null;

            RebuildMenuSelection();
            RebuildParameterList();
        }

        protected virtual void RebuildMenuSelection()
        {
            _menuSelector.Clear();

            IDevice device = Device;

            // Without a file or a device the list stays empty and every bound property is
            // refreshed.
            if (_parameterFile == null || device == null)
            {
                _parameters = null;

                RaiseAllPropertiesChanged();
                return;
            }

            foreach (IMenu menu in device.Menus)
            {
                // Drive menus: menu zero is listed only when ShowDriveMenuZero is set, and empty
                // or hidden menus are skipped.
                if ((!menu.IsMenuZero() || ShowDriveMenuZero) && !menu.IsEmptyMenu() &&  menu.IsUserVisible())
                {
                    string displayText = string.Format(SR.MenuNumberAndName, menu.Identifier, menu.Caption);

                    _menuSelector.Add(new MenuSelectorItem()
                                      {
                                          DisplayText = displayText, Menu = menu, Device = device
                                      });
                }
            }

            foreach (ISlot slot in device.Slots)
            {
                if (slot.Device != null)
                {
                    foreach (IMenu menu in slot.Device.Menus)
                    {
                        // Slot-device menus skip the menu-zero check, but a device whose family
                        // value equals PrimaryOptionFamilyValue contributes none of its menus.
                        if (!menu.IsEmptyMenu() && slot.Device?.Classifier.Family.Value != PrimaryOptionFamilyValue &&  menu.IsUserVisible())
                        {
                            string displayText = string.Format(SR.MenuNumberAndName, menu.Identifier, menu.Caption);

                            _menuSelector.Add(new MenuSelectorItem()
                                              {
                                                  DisplayText = displayText,
                                                  Menu = menu,
                                                  Device = slot.Device
                                              });
                        }
                    }
                }
            }

            RaisePropertyChanged(() => MenuSelector);

            if (_menuSelector.Count > 0)
            {
                if (_currentMenuItem.Menu == null)
                {
                    // Going through the setter also rebuilds the parameter list, because the menu
                    // changes from null.
                    SelectedMenu = _menuSelector[0];
                }
                else
                {
                    // Keeps the previous choice when an item with the same device and menu is
                    // still listed, otherwise falls back to the first. The parameter list is not
                    // rebuilt here, so both callers in this class follow with
                    // RebuildParameterList.
                    if (!_menuSelector.Contains(_currentMenuItem))
                    {
                        _currentMenuItem = _menuSelector[0];
                    }

                    RaisePropertyChanged(() => SelectedMenu);
                }
            }
        }

        private void RebuildParameterList()
        {
            // Where is deferred, so Visible is checked each time the view enumerates Parameters
            // rather than when the list is built. With no menu chosen the list is null.
            _parameters = (_currentMenuItem.Menu != null)
                          ? _currentMenuItem.Menu.Parameters.Where(p => p.Visible)
                          : null;

            RaisePropertyChanged("Parameters");
        }

        public override void Dispose()
        {
            if (_parameterFile != null)
            {
                _parameterFile.OptionChanged -= OnParameterFileOptionChanged;

                _parameterFile = null;
            }


            _mainViewModel = null;
            _parameters = null;

            if (_menuSelector != null)
            {
                _menuSelector.Clear();
            }

            if (_currentMenuItem.Menu != null)
            {
                _currentMenuItem.Menu = null;
            }

            if (_currentMenuItem.Device != null)
            {
                _currentMenuItem.Device = null;
            }

            if (_selectedParameters != null)
            {
                // Empties the very list object that was assigned through SelectedParameters, not a
                // copy, so whoever assigned it sees it emptied.
                _selectedParameters.Clear();
            }

            base.Dispose();
        }
    }
}
