/*
 * Represents one menu of a parameter file as an in-memory list of parameters, with its caption and
 * keypad text held in two read-only text properties. A menu is built empty, copied from another
 * IMenu, or built around a given parameter list. FileMenuAccessor uses the copying form, adds
 * parameters one by one through AddParameter and then calls CreateParameterAccessor. Lookups by
 * parameter number go through a FileParameterAccessor that works on the same list, so parameters
 * added later are still found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Common.Exceptions;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.ParameterFile;
using FenveZa.Parameters.RawParameterFile;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Parameters
{
    public class FileMenu : IMenu, IMenuParameterAccessor, IParameterBlockValues, IPropertyAccessor, System.ComponentModel.INotifyPropertyChanged
    {
        private readonly IStringProperty _keypadProperty;
        private readonly IStringProperty _captionProperty;
        private readonly int _menuNumber;
        /// <summary>
        /// Holds the menu's parameters in the order they were added; the same list object is handed
        /// to the FileParameterAccessor, so both see every addition.
        /// </summary>
        private List<IParameter> _pars;
        /// <summary>
        /// Stays null after the first two constructors until CreateParameterAccessor runs, so
        /// Parameter lookups need that call first for menus built that way.
        /// </summary>
        private FileParameterAccessor _parAccessor;

        /// <summary>
        /// Creates a menu by constructing initailly with parameters set later
        /// </summary>
        /// <param name="menuNumber"></param>
        /// <param name="caption"></param>
        public FileMenu(int menuNumber, string caption = "")
        {
            _menuNumber = menuNumber;
            _captionProperty = new TextProperty(PropertyType.UserReadOnly, "Caption", caption, true);
            _keypadProperty = new TextProperty(PropertyType.UserReadOnly, "Keypad", String.Empty, true);
            _pars = new List<IParameter>();
        }

        /// <summary>
        /// Creates a menu by copying an existing menue
        /// </summary>
        /// <param name="menuNumber"></param>
        /// <param name="mnu">IMenu for setting menu properties</param>
        public FileMenu(int menuNumber, IMenu mnu)
        {
            _menuNumber = menuNumber;
            // The source's caption and keypad become the starting values; an empty string is used
            // when no source menu is given.
            _captionProperty = new TextProperty(PropertyType.UserReadOnly, "Caption", mnu != null ? mnu.Caption : String.Empty, true);
            _keypadProperty = new TextProperty(PropertyType.UserReadOnly, "Keypad", mnu != null ? mnu.Keypad : String.Empty, true);
            _pars = new List<IParameter>();
            if (mnu != null)
            {
                // Each value is set again only when the source marks it overridden, and the setter
                // writes it only if this menu's property is overridable.
                if (mnu.Property("Caption").Overridden) Caption = mnu.Caption;
                if (mnu.Property("Keypad").Overridden) Keypad = mnu.Keypad;
                // Identity and customisation fields are copied as they stand, so a copied menu
                // reports the same name, CRC and version as its source.
                Name = mnu.Name;
                Type = mnu.Type;
                CRC = mnu.CRC;
                Version = mnu.Version;
                IsUserCustomised = mnu.IsUserCustomised;
                IsCustomisable = mnu.IsCustomisable;
            }
        }


        /// <summary>
        /// Creates a menu by copying an existing menue and specified parameters
        /// </summary>
        /// <param name="menuNumber"></param>
        /// <param name="pars">Parameters for this menu</param>
        public FileMenu(int menuNumber, List<IParameter> pars)
        {
            _menuNumber = menuNumber;
            // The caller's list is kept, not copied, and the accessor built next works on that
            // same list.
            _pars = pars;
            _parAccessor = new FileParameterAccessor(_pars);
            // The first parameter's parent menu supplies caption and keypad, and an empty list
            // leaves both empty. Unlike the IMenu copy, Name, Type, CRC and the other identity
            // fields stay at their defaults.
            var mnu = pars.Count > 0 ? pars[0].ParentMenu : null;
            _captionProperty = new TextProperty(PropertyType.UserReadOnly, "Caption", mnu != null ? mnu.Caption : String.Empty, true);
            _keypadProperty = new TextProperty(PropertyType.UserReadOnly, "Keypad", mnu != null ? mnu.Keypad : String.Empty, true);
            if (mnu != null)
            {
                if (mnu.Property("Caption").Overridden) Caption = mnu.Caption;
                if (mnu.Property("Keypad").Overridden) Keypad = mnu.Keypad;
            }
        }


        #region IMenu Members

        #region Properties
        public string Keypad
        {
            get { return _keypadProperty.Value; }
            set
            {
                // A write is dropped without notice when the property is not overridable; Caption
                // behaves the same way.
                if (_keypadProperty.Overridable) _keypadProperty.Value = value;
            }
        }

        public string Caption
        {
            get { return _captionProperty.Value; }
            set
            {
                if (_captionProperty.Overridable) _captionProperty.Value = value;
            }
        }

        public string Description => "";

        public string Group => "";

        /// <summary>
        /// Takes the highest parameter number rather than the last one added: numbers 3, 10, 7 give
        /// 10.
        /// </summary>
        public int LastParameterNumber
        {
            // A menu with no parameters gives 0.
            get { return _pars.Count == 0 ? 0 : _pars.Max(p => p.Number); }
        }

        public int Number
        {
            get { return _menuNumber; }
        }

        /// <summary>
        /// Built from the menu number alone, so menu 12 gives "Menu12" whatever the caption is.
        /// </summary>
        public string ObjectName => "Menu" + _menuNumber.ToString();

        public IEnumerable<IParameter> Parameters
        {
            get { return _pars; }
        }

        public string Tooltip => "";

        public MenuSubType Type { get; set; }

        public int SlotNumber { get; set; }

        public string UserNotes => "";

        public IEnumerable<IGroup> Groups => new List<IGroup>();

        public string Help
        {
            get { return String.Empty; }
        }

        public string Name { get; set; }

        /// <summary>
        /// Only the exact, case-sensitive names "Caption" and "Keypad" are known; any other name
        /// returns null.
        /// </summary>
        public IProperty Property(string name)
        {
            switch (name)
            {
                case "Caption":
                    return _captionProperty;

                case "Keypad":
                    return _keypadProperty;

            }
            
            return null;
        }

        public override string ToString()
        {
            return Caption;
        }

        public IEnumerable<IProperty> Properties
        {
            get { throw new NotSupportedException(); }
        }

        public string ToolTip { get; set; }

        public string Image { get; set; }

        public string MetaData { get; set; }
        #endregion


        #region Methods

        /// <summary>
        /// Clears the user-modified flag on each parameter of this menu only; other menus are
        /// untouched.
        /// </summary>
        public void ResetModifiedByUser()
        {
            foreach (var p in Parameters)
            {
                p.ModifiedByUser = false;
            }
        }


        public bool IsModifiedByUser
        {
            get
            {
                // True if at least one parameter is flagged; the loop reads every parameter
                // without stopping early, and an empty menu gives false.
                var modified = false;
                foreach (var p in Parameters)
                {
                    if (p.ModifiedByUser) modified = true;
                }
                return modified;
            }
        }

        public IDevice ParentDevice { get; set; }

        public bool TestForNullParametersRequired
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Values cannot be set, fetched or requested through this class; each of these members
        /// throws NotSupportedException.
        /// </summary>
        public ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<PValue> GetValues(IEnumerable<IParameter> parameters)
        {
            throw new NotSupportedException();
        }

        public bool RequestValues(IEnumerable<IParameter> parameters)
        {
            throw new NotSupportedException();
        }

        #endregion

        public string Identifier { get; set; }
        public object Owner { get; internal set; }
        public uint CRC { get; set; }
        public int Version { get; set; }
        public bool IsCustomisable { get; set; }
        public bool IsUserCustomised { get; set; }

        #region Events

        public event RequestValuesEvent RequestValuesComplete;
#endregion
        #endregion

        #region IParameterBlockValues Members

        public IParameter Parameter(int parameterNumber)
        {
            // Passes this menu's own number, so the accessor matches only parameters whose
            // MenuNumber equals it and returns null when none does.
            return _parAccessor.Parameter(Number, parameterNumber);
        }

        public IEnumerable<IParameter> ParameterSearch(string searchString)
        {
            throw new NotImplementedException();
        }

        public IParameter Parameter(string parameterName)
        {
            return _parAccessor.Parameter(Name, parameterName);
        }

        public IEnumerable<string> ParameterNames
        {
            get {
                // Builds a new list on each read, in parameter order and keeping duplicates, so
                // callers can change it without affecting the menu.
                List<string> names = new List<string>();
                foreach (var p in Parameters)
                {
                    names.Add(p.Name);
                }
                return names;
            }
            }

        public IEnumerable<int> ParameterNumbers
        {
            get {
                // Same pattern as ParameterNames, collecting numbers instead of names.
                List<int> nums = new List<int>();
                foreach (var p in Parameters)
                {
                    nums.Add(p.Number);
                }
                return nums;
            }
        }

        public IParameter this[string parameterName]
        {
            get { return Parameter(parameterName); }
        }

        public IParameter this[int parameterNumber]
        {
            get { return Parameter(parameterNumber); }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion


        /// <summary>
        /// Needed after the parameters are added when the menu came from the first two
        /// constructors; FileMenuAccessor.Requery calls it once per menu. Calling it again replaces
        /// the accessor, which still works over the same list.
        /// </summary>
        internal void CreateParameterAccessor()
        {
            _parAccessor = new FileParameterAccessor(_pars);
        }

        public void AddParameter(IParameter p)
        {
            // Only parameters of the file Parameter class get their ParentMenu pointed at this
            // menu; other IParameter types are added unchanged.
            var pf = p as ParameterFile.Parameter;
            if (pf != null) pf.ParentMenu = this;
            _pars.Add(p);
        }


    }

}
