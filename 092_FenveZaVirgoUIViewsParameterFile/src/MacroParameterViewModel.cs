namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Devices;
    using FenveZa.Menus;
    using FenveZa.Parameters;
    using FenveZa.Services.Devices.Parameters;
    using FenveZa.Slots;
    using FenveZa.Virgo.UI.Views.ParameterFileEditor.Properties;

    /// <summary>
    /// Implements the view model for the macro parameter view
    /// </summary>
    public class MacroParameterViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing variable
        /// </summary>
        private IExtendedParameterFile _parameterFile;

        /// <summary>
        /// Reference to the main view model
        /// </summary>
        private ParFileEditorViewModel _mainViewModel;

        /// <summary>
        /// Backing variable
        /// </summary>
        private IEnumerable<IParameter> _parameters;

        /// <summary>
        /// Backing field of <see cref="SelectedMenu"/>.
        /// </summary>
        private MenuSelectorItem _currentMenuItem;

        /// <summary>
        /// Backing field of <see cref="SelectedParameters"/>.
        /// </summary>
        private IList _selectedParameters;

        /// <summary>
        /// Initializes a new instance of the <see cref="MacroParameterViewModel"/> class.
        /// </summary>
        /// <param name="mainViewModel">
        /// The main view model.
        /// </param>
        /// <param name="parameterFile">
        /// The parameter file.
        /// </param>
        public MacroParameterViewModel(ParFileEditorViewModel mainViewModel, IExtendedParameterFile parameterFile)
        {
            this._mainViewModel = mainViewModel;

            this.ParameterFile = parameterFile;
        }

        /// <summary>
        /// Gets the collections of possible menus.
        /// </summary>
        public IEnumerable<MenuSelectorItem> MenuSelector
        {
            get
            {
                return this._menuSelector;
            }
        }

        /// <summary>
        /// Gets or sets the parameter file for this view model
        /// </summary>
        public IExtendedParameterFile ParameterFile
        {
            get
            {
                return this._parameterFile;
            }

            set
            {
                // Don't forget previous file
                if (this._parameterFile != null)
                {
                    // Unsubscribed from the old file so its option changes no longer rebuild this
                    // view.
                    this._parameterFile.OptionChanged -= this.OnParameterFileOptionChanged;
                }

                // Set before subscribing and rebuilding, since both read the field.
                this._parameterFile = value;

                // Subscribe to new file
                if (this._parameterFile != null)
                {
                    this._parameterFile.OptionChanged += this.OnParameterFileOptionChanged;
                }

                // Rebuild UI
                this.RebuildMenuSelection();
                // Runs after the menu rebuild so it uses the menu chosen there.
                this.RebuildParameterList();
            }
        }

        private readonly ObservableCollection<MenuSelectorItem> _menuSelector = new ObservableCollection<MenuSelectorItem>();

        /// <summary>
        /// Gets the currently selected device offset
        /// </summary>
        internal int SelectedOption
        {
            get
            {
                // Device is null for a default item or a menu with no device; both report option
                // zero, the same as the drive itself.
                if (this._currentMenuItem.Device == null)
                {
                    return 0;
                }

                return this._currentMenuItem.Device.SlotNumber;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the drive menu zero.
        /// </summary>
        public bool ShowDriveMenuZero { get; set; }
        
        /// <summary>
        /// Gets or sets the selected menu in the menu select box
        /// </summary>
        /// <remarks>
        /// This will do automatic rebuilding of the parameter list
        /// </remarks>
        public MenuSelectorItem SelectedMenu
        {
            get
            {
                // A default item has a null Menu, so the first listed menu is picked lazily here;
                // with an empty list the default item is returned and its Menu stays null.
                if (this._currentMenuItem.Menu == null && this._menuSelector.Count > 0)
                {
                    this._currentMenuItem = this._menuSelector[0];
                }

                return this._currentMenuItem;
            }

            set
            {
                // Only a change of Menu reference counts, so picking the same menu again does not
                // rebuild the list, and an item with the same Menu but another Device is not
                // stored.
                if (this._currentMenuItem.Menu != value.Menu)
                {
                    this._currentMenuItem = value;
                    this.RebuildParameterList();
                }
            }
        }

        /// <summary>
        /// Gets the visible parameters in the currently selected menu
        /// </summary>
        public IEnumerable<IParameter> Parameters
        {
            get
            {
                return this._parameters;
            }
        }

        /// <summary>
        /// Gets or sets the list of currently selected parameter items.
        /// </summary>
        public IList SelectedParameters
        {
            get
            {
                return this._selectedParameters;
            }

            set
            {
                this._selectedParameters = value;
            }
        }

        /// <summary>
        /// Handles the OptionChanged event of the parameter file.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FenveZa.Parameters.ParameterFile.OptionChangedEventArgs"/> instance containing the event data.</param>
        private void OnParameterFileOptionChanged(object sender, OptionChangedEventArgs e)
        {
            // The old selection may refer to parameters of a menu that no longer exists, so it is
            // dropped before the lists are rebuilt.
            this._selectedParameters = null;
            this.RebuildMenuSelection();
            this.RebuildParameterList();
        }

        /// <summary>
        /// Rebuilds the menu selecton.
        /// </summary>
        private void RebuildMenuSelection()
        {
            // Cleared first so menus of a removed option never linger, even when the method
            // returns early below.
            this._menuSelector.Clear();

            if (this._parameterFile == null || this._parameterFile.ParameterManager == null)
            {
                // With no file or no manager the parameter list is dropped too, and every binding
                // is refreshed in one go.
                this._currentMenuItem = default(MenuSelectorItem);
                this._parameters = null;
                this.RaiseAllPropertiesChanged();
                return;
            }

            var driveParameters = this._parameterFile.ParameterManager;
            
            // Rebuild basic menus
            foreach (var menu in driveParameters.Menus)
            {
                // Menu zero of the drive is listed only when ShowDriveMenuZero is set; slotted
                // devices always list their menu zero.
                if (menu.Number != 0 || this.ShowDriveMenuZero)
                {
                    // Menus named "EmptyMenu" are skipped for the drive and for every slotted
                    // device.
                    if (menu.Name == "EmptyMenu")
                    {
                        continue;
                    }

                    var display = string.Format(SR.MenuNumberAndName, menu.Identifier, menu.Caption);
                    this._menuSelector.Add(new MenuSelectorItem() { DisplayText = display, Menu = menu, Device = driveParameters.Device });
                }
            }

            // Rebuild slotted devices
            foreach (var slot in driveParameters.Slots)
            {
                // Empty slots have no device and add no entries.
                var device = driveParameters.Slot(slot.Number).Device;
                if (device == null)
                {
                    continue;
                }

                foreach (var menu in device.Menus)
                {
                    if (menu.Name == "EmptyMenu")
                    {
                        continue;
                    }

                    var display = string.Format(SR.MenuNumberAndName, menu.Identifier, menu.Caption);
                    this._menuSelector.Add(new MenuSelectorItem() { DisplayText = display, Menu = menu, Device = device });
                }
            }

            this.RaisePropertyChanged(() => this.MenuSelector);

            // Try and select the same menu as before
            if (this._menuSelector.Count > 0)
            {
                if (this._currentMenuItem.Menu == null)
                {
                    // Goes through the setter so the parameter list is rebuilt for the new first
                    // menu.
                    this.SelectedMenu = this._menuSelector[0];
                }
                else
                {
                    // Contains goes through Equals, which compares Device and Menu by reference
                    // and ignores DisplayText, so the old choice is kept whenever the same menu of
                    // the same device is still listed, even under changed text.
                    if (!this._menuSelector.Contains(this._currentMenuItem))
                    {
                        // Set on the field directly, so no rebuild happens here; callers run
                        // RebuildParameterList after this method.
                        this._currentMenuItem = this._menuSelector[0];
                    }

                    // Raised even when the item did not change, so a bound selector that lost its
                    // item on Clear picks it up again.
                    this.RaisePropertyChanged(() => this.SelectedMenu);
                }
            }
        }

        /// <summary>
        /// Rebuilds the parameter list.
        /// </summary>
        private void RebuildParameterList()
        {
            // Only visible parameters are listed; the query runs lazily, so it is evaluated again
            // on each enumeration.
            this._parameters = this._currentMenuItem.Menu != null 
                                ? this._currentMenuItem.Menu.Parameters.Where(p => p.Visible) 
                                : null;

            // Strongly indicate that parameter list has changed
            this.RaisePropertyChanged("Parameters");
        }

        /// <summary>
        /// Implements the <see cref="MenuSelectorItem"/> struct 
        /// which is an item in the menu selector box.
        /// Needed to know both the type of device and the menu.
        /// </summary>
        public struct MenuSelectorItem
        {
            /// <summary>
            /// Gets or sets the text for this item.
            /// </summary>
            public string DisplayText { get; set; }

            /// <summary>
            /// Gets or sets the device instance.
            /// </summary>
            public IDevice Device { get; set; }

            /// <summary>
            /// Gets or sets the menu instance.
            /// </summary>
            public IMenu Menu { get; set; }

            /// <summary>
            /// Return string of the selected menu item
            /// </summary>
            /// <returns>
            /// The string of the selected menu item
            /// </returns>
            public override string ToString()
            {
                return this.DisplayText;
            }

            /// <summary>
            /// Implements equality against another MenuSelectorItem instance
            /// </summary>
            /// <param name="obj">
            /// Object to compare against
            /// </param>
            /// <returns>
            /// True if objects are equal
            /// </returns>
            public override bool Equals(object obj)
            {
                if (obj is MenuSelectorItem)
                {
                    var item = (MenuSelectorItem)obj;

                    // Two items are equal only when both Device and Menu are the same references;
                    // DisplayText takes no part in the comparison.
                    return item.Device == this.Device && item.Menu == this.Menu;
                }

                return false;
            }

            /// <summary>
            /// Implementation of GetHashCode
            /// </summary>
            /// <returns>
            /// Hash code of the unique Display item
            /// </returns>
            public override int GetHashCode()
            {
                // The hash uses DisplayText while Equals ignores it, so two items that are equal
                // but carry different texts can hash differently; Contains on the list does not
                // use the hash.
                return this.DisplayText != null ? this.DisplayText.GetHashCode() : 0;
            }
        }

        /// <summary>
        /// Disposes all resources.
        /// </summary>
        public override void Dispose()
        {
            if (this._parameterFile != null)
            {
                this._parameterFile.OptionChanged -= this.OnParameterFileOptionChanged;
                
                this._parameterFile = null;
            }

            this._mainViewModel = null;
            
            this._parameters = null;
            if (this._menuSelector != null)
            {
                this._menuSelector.Clear();
            }

            // The item is a struct, so these null the field's own copy; items still held elsewhere
            // keep their references.
            if (this._currentMenuItem.Menu != null)
            {
                this._currentMenuItem.Menu = null;
            }
            
            if (this._currentMenuItem.Device != null)
            {
                this._currentMenuItem.Device = null;
            }

            if (this._selectedParameters != null)
            {
                // Clear acts on the list object itself, so whoever holds the same list also sees
                // it emptied.
                this._selectedParameters.Clear();
            }

            base.Dispose();
        }
    }
}
