using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using FenveZa.Common;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Represents a Domain Menu
    /// </summary>
    public partial class Menu : IMenu, IMenuParameterAccessor, IParameterBlockValues, IPropertyAccessor, INotifyPropertyChanged
    {
        /// <summary>
        /// The keypad property.
        /// </summary>
        private readonly IStringProperty _keypadProperty;

        /// <summary>
        /// The caption property internal.
        /// </summary>
        private readonly IStringProperty _captionProperty;

        /// <summary>
        /// The menu number.
        /// </summary>
        private readonly int _menuNumber;

        /// <summary>
        /// The limited list of parameters contained by this menu.
        /// </summary>
        /// <remarks>
        /// List is much lighter than the full-fat parameter manager if you only need to access the values.
        /// </remarks>
        private List<IParameter> _pars;

        /// <summary>
        /// The parameter accessor for this menu.
        /// </summary>
        private ParameterAccessor _parAccessor;

        /// <summary>
        /// Initializes a new instance of the <see cref="Menu"/> class.
        /// </summary>
        /// <param name="menuNumber">
        /// The menu number.
        /// </param>
        /// <param name="caption">
        /// The caption.
        /// </param>
        public Menu(int menuNumber, string caption = "")
        {
            // This constructor leaves the parameter accessor unset. Call CreateParameterAccessor
            // before any lookup by number or name, or Parameter(int) and Parameter(string) will
            // fail on a null accessor.
            _menuNumber = menuNumber;
            _captionProperty = new StringProperty(PropertyType.Informative, "Caption", caption, true);
            _keypadProperty = new StringProperty(PropertyType.Informative, "Keypad", string.Empty, true);
            _pars = new List<IParameter>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Menu"/> class.
        /// </summary>
        /// <param name="menuNumber">
        /// The menu number.
        /// </param>
        /// <param name="mnu">
        /// The menu details.
        /// </param>
        public Menu(int menuNumber, IMenu mnu)
        {
            _menuNumber = menuNumber;
            // The property starts from the source's text. An empty string stands in when there is
            // no source menu or its caption is null.
            _captionProperty = new StringProperty(PropertyType.Informative, "Caption", mnu?.Caption ?? string.Empty, true);
            _keypadProperty = new StringProperty(PropertyType.Informative, "Keypad", mnu?.Keypad ?? string.Empty, true);
            _pars = new List<IParameter>();
            // With a null source menu, Name stays null, Type and Version keep their defaults, CRC
            // is 0 and both customisation flags are false.
            if (mnu != null) 
            {
                // This relies on the source answering Property("Caption") and Property("Keypad")
                // with a non-null object. Menu and Parameter both do for these two names.
                if (mnu.Property("Caption").Overridden)
                {
                    // The copy goes through the Caption setter, so it only takes effect while this
                    // menu's caption property is Overridable.
                    this.Caption = mnu.Caption;
                }
                if (mnu.Property("Keypad").Overridden)
                {
                    this.Keypad = mnu.Keypad;
                }

                // Only identity and customisation fields are copied. Parameters, SlotNumber,
                // ParentDevice, Owner and Identifier are not, and the new menu starts with an
                // empty parameter list.
                this.Name = mnu.Name;
                this.Type = mnu.Type;
                this.CRC = mnu.CRC;
                this.Version = mnu.Version;
                this.IsUserCustomised = mnu.IsUserCustomised;
                this.IsCustomisable = mnu.IsCustomisable;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Menu"/> class.
        /// </summary>
        /// <param name="menuNumber">
        /// The menu number.
        /// </param>
        /// <param name="pars">
        /// The parameter data from the drive.
        /// </param>
        public Menu(int menuNumber, List<IParameter> pars)
        {
            _menuNumber = menuNumber;
            // The caller's list is kept by reference, not copied. Later AddParameter calls also
            // grow that list, and a null list fails on the Count check below.
            _pars = pars;
            // Unlike the other constructors, this one builds the accessor straight away, so
            // lookups work without calling CreateParameterAccessor.
            _parAccessor = new ParameterAccessor(_pars);

            // Caption and keypad come from the first parameter's parent menu, which assumes every
            // entry belongs to the same menu. An empty list, or a first entry with no parent,
            // leaves both as empty strings.
            var m = pars.Count > 0 ? pars[0].ParentMenu : null;
            _captionProperty = new StringProperty(PropertyType.Informative, "Caption", m?.Caption ?? string.Empty, true);
            _keypadProperty = new StringProperty(PropertyType.Informative, "Keypad", m?.Keypad ?? string.Empty, true);

            // Name is not taken from the parent menu here, so lookup by parameter name runs with a
            // null menu name.
            if (m != null)
            {
                if (m.Property("Caption").Overridden)
                {
                    this.Caption = m.Caption;
                }
                
                if (m.Property("Keypad").Overridden)
                {
                    this.Keypad = m.Keypad;
                }
            }
        }

        #region Public Methods

        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="p">
        /// The parameter to add.
        /// </param>
        public void AddParameter(IParameter p)
        {
            // Only the concrete Parameter type gets its ParentMenu repointed. Other IParameter
            // implementations are added unchanged, and duplicates are not checked.
            var par = p as Parameter;

            // Ensure that the parent menu is set accordingly.
            if (par != null)
            {
                par.ParentMenu = this;
            }

            _pars.Add(p);
        }

        /// <summary>
        /// Returns the keypad caption of this menu.
        /// </summary>
        /// <returns>
        /// The keypad caption of this menu.
        /// </returns>
        public override string ToString()
        {
            return this.Caption;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Needed after the first two constructors before any Parameter(int) or Parameter(string)
        /// lookup. It replaces any accessor built earlier.
        /// </summary>
        internal void CreateParameterAccessor()
        {
            _parAccessor = new ParameterAccessor(_pars);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the keypad caption.
        /// </summary>
        public string Keypad
        {
            get
            {
                return this._keypadProperty.Value;
            }

            set
            {
                // When the property is not Overridable, the new text is dropped silently, without
                // an exception.
                if (this._keypadProperty.Overridable)
                {
                    this._keypadProperty.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the caption of the menu.
        /// </summary>
        public string Caption
        {
            get
            {
                return this._captionProperty.Value;
            }

            set
            {
                // As with Keypad, a caption assigned while the property is not Overridable is
                // ignored.
                if (this._captionProperty.Overridable)
                {
                    this._captionProperty.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets the description of the menu.
        /// </summary>
        public string Description
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the group of the menu.
        /// </summary>
        public string Group
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the last parameter number.
        /// </summary>
        public int LastParameterNumber
        {
            get
            {
                // A menu with no parameters gives 0. The result is the highest number present, not
                // the count, so gaps are allowed.
                return _pars.Count == 0 ? 0 : _pars.Max(p => p.Number);
            }
        }

        /// <summary>
        /// Gets the menu number.
        /// </summary>
        public int Number
        {
            get
            {
                return _menuNumber;
            }
        }

        /// <summary>
        /// Gets the name of the object in the resource file.
        /// </summary>
        public string ObjectName
        {
            get
            {
                // For example, menu 5 gives "Menu5".
                return "Menu" + _menuNumber;
            }
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        public IEnumerable<IParameter> Parameters
        {
            get
            {
                // This hands out the live backing list, so its order is insertion order and any
                // change to it shows up here.
                return _pars;
            }
        }

        /// <summary>
        /// Gets the menu tooltip.
        /// </summary>
        public string Tooltip
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the type of the menu. Used to create the correct virtual parameter manager for the slot
        /// that this feature is used in.
        /// </summary>
        public MenuSubType Type { get; set; }

        /// <summary>
        /// Gets the slot number.
        /// </summary>
        public int SlotNumber { get; set; }

        /// <summary>
        /// Gets the User Notes.
        /// </summary>
        public string UserNotes
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the groups that this menu is a member of.
        /// </summary>
        public IEnumerable<IGroup> Groups
        {
            get
            {
                // A new empty list is returned on every call, so adding to it has no effect on the
                // menu.
                return new List<IGroup>();
            }
        }

        /// <summary>
        /// Gets the help string.
        /// </summary>
        public string Help
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// The <see cref="IProperty"/>.
        /// </returns>
        public IProperty Property(string name)
        {
            // These strings must match the property names given in the constructors. Other menus
            // are queried with the same two names when a Menu is copied.
            switch (name)
            {
                case "Caption":
                    return this._captionProperty;
                case "Keypad":
                    return this._keypadProperty;
            }

            // Any other name gives null, so callers must check before using the result.
            return null;
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        public IEnumerable<IProperty> Properties
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the tooltip for the menu.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets the image filename.
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// Gets the metadata for this menu.
        /// </summary>
        public string MetaData { get; set; }

        /// <summary>
        /// Resets the flag to indicate whether this menu has been modified by the user to false.
        /// </summary>
        public void ResetModifiedByUser()
        {
            // This clears the flag on every parameter directly, without going through Value, so no
            // PropertyChanged is raised.
            foreach (var p in this.Parameters)
            {
                p.ModifiedByUser = false;
            }
        }

        /// <summary>
        /// True if any parameter in the collection has been flagged as modified by the user. 
        /// </summary>
        public bool IsModifiedByUser
        {
            get
            {
                // An empty menu reports false. One flagged parameter is enough to report true.
                var result = false;
                foreach (var p in this.Parameters)
                {
                    if (p.ModifiedByUser == true)
                    {
                        result = true;
                    }
                }

                return result;
            }
        }
        /// <summary>
        /// Gets the parent device containing this resource.
        /// </summary>
        public IDevice ParentDevice { get; set; }
        /// <summary>
        /// Gets whether this resource supports items that have null parameters (linked parameters).
        /// </summary>
        public bool TestForNullParametersRequired
        {
            get
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Sets the value of multiple parameters. 
        /// Returns a list of <see cref="ValueStatus"/> indicating the result of the operation in parallel to the list of Pvalues
        ///  indicated in the input dictionary.
        /// </summary>
        /// <param name="parametersAndValues"></param>
        /// <returns></returns>
        public ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Gets the value for the specified parameters. The parameters can be addressed as either parameter numbers or parameter name.
        /// </summary>
        /// <param name="parameters">
        ///     List of parameter numbers or names to retrieve.
        /// </param>
        /// <returns></returns>
        public IEnumerable<PValue> GetValues(IEnumerable<IParameter> parameters)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Starts a request for the values of the specified parameters asynchronously.  Returns immediately while the request continues in the background.  
        /// When the request is complete a RequestValuesComplete event will be raised.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public bool RequestValues(IEnumerable<IParameter> parameters)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Gets or sets the full parameter identifier (includes slot number, menu number, etc., e.g. U1:10.02).
        /// </summary>
        public string Identifier { get; set; }
        /// <summary>
        /// Gets or sets the property name that identifies the owner/device/resource/etc. containing this resource.
        /// This may be null for resources that were not created from a plant device (e.g. created via the resource wizard).
        /// </summary>
        public object Owner { get; internal set; }
        /// <summary>
        /// Gets or sets the firmware checksum of the menu (which encapsulates all parameters, types, ranges, etc.).
        /// </summary>
        public uint CRC { get; set; }
        /// <summary>
        /// Gets or sets the menu version. This is a small version number, typically only 1 to 3 digits.
        /// </summary>
        public int Version { get; set; }
        /// <summary>
        /// Gets or sets a flag to indicate if the menu is customisable (user defined).
        /// </summary>
        public bool IsCustomisable { get; set; }
        /// <summary>
        /// Gets or sets a flag to indicate if this resource has been customised by the user/developer.
        /// </summary>
        public bool IsUserCustomised { get; set; }
        /// <summary>
        /// This event occurs when the multiple values request is complete (raised asynchronously following a successful call to <see cref="RequestValues"/>.
        /// </summary>
        public event RequestValuesEvent RequestValuesComplete;

        /// <summary>
        /// Gets the parameter for the specified parameter number.
        /// </summary>
        /// <param name="parameterNumber">
        /// The parameter number.
        /// </param>
        /// <returns>
        /// The <see cref="IParameter"/>.
        /// </returns>
        public IParameter Parameter(int parameterNumber)
        {
            // The lookup combines this menu's number with the parameter number, so it depends on
            // the accessor having been created.
            return _parAccessor.Parameter(this.Number, parameterNumber);
        }

        /// <summary>
        /// Gets the parameter for the specified parameter name.
        /// </summary>
        /// <param name="parameterName">
        /// The parameter name.
        /// </param>
        /// <returns>
        /// The <see cref="IParameter"/>.
        /// </returns>
        public IParameter Parameter(string parameterName)
        {
            // The lookup passes this menu's Name, which only the IMenu copy constructor and the
            // Name setter assign.
            return _parAccessor.Parameter(this.Name, parameterName);
        }

        /// <summary>
        /// Gets the enumeration of parameter names in the menu. The order is the same as the order in the menu.
        /// </summary>
        public IEnumerable<string> ParameterNames
        {
            get
            {
                // A fresh list is built on each call, so it is a snapshot in menu order. The same
                // applies to ParameterNumbers.
                List<string> names = new List<string>();
                foreach (IParameter p in this.Parameters)
                {
                    names.Add(p.Name);
                }

                return names;
            }
        }

        /// <summary>
        /// Gets the enumeration of parameter numbers in the menu. The order is the same as the order in the menu.
        /// </summary>
        public IEnumerable<int> ParameterNumbers
        {
            get
            {
                List<int> nums = new List<int>();
                foreach (IParameter p in this.Parameters)
                {
                    nums.Add(p.Number);
                }

                return nums;
            }
        }

        /// <summary>
        /// Gets the parameter by name.
        /// </summary>
        /// <param name="parameterName">
        /// The parameter name.
        /// </param>
        /// <returns>
        /// The parameter.
        /// </returns>
        public IParameter this[string parameterName]
        {
            get
            {
                return this.Parameter(parameterName);
            }
        }

        /// <summary>
        /// Gets the parameter by number.
        /// </summary>
        /// <param name="parameterNumber">
        /// The parameter number.
        /// </param>
        /// <returns>
        /// The parameter.
        /// </returns>
        public IParameter this[int parameterNumber]
        {
            get
            {
                return this.Parameter(parameterNumber);
            }
        }
        /// <summary>
        /// Multi-cast event that gets raised whenever a property or value changes on this resource.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
