using System;
using System.Collections.Generic;

namespace FenveZa.Services.Parameters.Gt8ParameterFile
{
    public class Parameter : FenveZa.Parameters.IParameter, FenveZa.Properties.IPropertyAccessor, System.ComponentModel.INotifyPropertyChanged
    {
        FenveZa.Properties.IStringProperty _captionProperty;
        FenveZa.Properties.IStringProperty _keypadProperty;

        /// <summary>
        /// Until a value is set, GetValue and Value return a value built from 0.
        /// </summary>
        FenveZa.Parameters.Values.PValue _pvalue = new FenveZa.Parameters.Values.PValue(0);

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Readable, Visible and Cloneable are left false here. Only UpdateFromFormat sets them, so
        /// a parameter built without a format reads as not readable, not visible and not cloneable.
        /// </summary>
        public Parameter()
        {
            this.Type = FenveZa.Parameters.ParameterType.Numeric;
            this.Writeable = true;
        }

        /// <summary>
        /// Create a parameter with a menu.number
        /// </summary>
        public Parameter(int menu, int param)
            : this()
        {
            this.MenuNumber = menu;
            this.Number = param;
        }

        /// <summary>
        /// Create a parameter with an object name
        /// </summary>
        public Parameter(string objectname)
            : this()
        {
            this.Name = objectname;
        }

        /// <summary>
        /// Runs the default constructor, then the menu.number one, then applies the format. The
        /// format step must come last, or the defaults from this() would overwrite the flags read
        /// from the file.
        /// </summary>
        internal Parameter(int menu, int param, ParameterFormat fmt)
            : this(menu, param)
        {
            UpdateFromFormat(fmt);
        }

        public override string ToString()
        {
            // Falls back to fixed text so lists still show something for a parameter with a null
            // or empty caption.
            if (string.IsNullOrEmpty(this.Caption))
            {
                return "Unknown Caption";
            }
            else
            {
                return this.Caption;
            }
        }

        /// <summary>
        /// Provides a way to raise notifications for the INotifyPropertyChanged interface
        /// </summary>
        protected void RaisePropertyChanged(string PropertyName)
        {
            // Raising does nothing when no listener has subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(PropertyName));
            }
        }

        public string Image { get; set; }

        public string MetaData { get; set; }

        public int MenuNumber { get; set; }

        public bool IsParameterPointer { get; private set; }

        /// <summary>
        /// Gets the Keypad caption for this parameter
        /// Caption can be very short
        /// </summary>
        public string Keypad
        {
            get
            {
                return _keypadProperty.Value;
            }
            set
            {
                _keypadProperty.Value = value;
            }
        }

        /// <summary>
        /// The historic short name for the parameter
        /// </summary>
        public string Caption
        {
            get
            {
                return _captionProperty == null ? null : _captionProperty.Value;
            }
            set
            {
                _captionProperty.Value = value;
            }
        }

        public bool Cloneable { get; private set; }

        /// <summary>
        /// Count is set if the parameter is made up of multiple sub-components.
        /// Each sub-component can be accessed by addind zero-based index after the
        /// mmm.ppp component.
        /// </summary>
        public int Count { get; private set; }

        public FenveZa.Parameters.Values.PValue Default { get; private set; }

        public IEnumerable<FenveZa.Parameters.IParameterReference> Dependencies { get; private set; }

        public bool Destination { get; private set; }

        public int DisplayFormat { get; private set; }

        public bool Filtered { get; private set; }

        public IEnumerable<Common.Devices.IGroup> Groups { get; private set; }

        /// <summary>
        /// Descriptive information about this parameter.
        /// This may refer to locations within paper documentation.
        /// </summary>
        public string Help { get; private set; }

        /// <summary>
        /// There are cases where the Maximum value should be zero, but can also be written with a larger value
        /// This value will still be zero
        /// </summary>
        public FenveZa.Parameters.Values.PValue Maximum { get; private set; }

        public FenveZa.Parameters.Values.PValue Minimum { get; set; }

        public bool Mnemonic { get; set; }

        public string MnemonicCaption { get; set; }

        public IEnumerable<FenveZa.Parameters.IEnum> MnemonicCaptionList { get; private set; }

        public string MnemonicHelp { get; private set; }

        public IEnumerable<FenveZa.Parameters.IEnum> MnemonicHelpList { get; private set; }

        public string MnemonicToolTip { get; private set; }

        public IEnumerable<FenveZa.Parameters.IEnum> MnemonicToolTipList { get; private set; }

        public void SetMonitoring(object o, bool m)
        {
        }

        public string Name { get; protected set; }

        public bool NoDefault { get; private set; }

        public int Number { get; set; }

        public int Precision { get; private set; }

        /// <summary>
        /// The match is exact and case-sensitive. Any name other than "Keypad" or "Caption" gives
        /// null, so callers must check the result.
        /// </summary>
        public FenveZa.Properties.IProperty Property(string name)
        {
            switch (name)
            {
                case "Keypad":
                    return _keypadProperty;
                case "Caption":
                    return _captionProperty;
            }
            return null;
        }

        public IEnumerable<FenveZa.Properties.IProperty> Properties { get; private set; }

        public bool Protected { get; private set; }

        /// <summary>
        /// New for this release, this tag means that the parameter can only be updated by using the Reload Application menu command
        /// </summary>
        public bool PseudoReadOnly { get; private set; }

        /// <summary>
        /// The parameter or its maximum depends upon a hardware indicator, e.g. the current rating
        /// </summary>
        public bool RatingDepedent { get; private set; }

        public bool Readable { get; private set; }

        /// <summary>
        /// Parameters marked as NoDownload may not exist in every device, and should not be downloading during configuration
        /// </summary>
        public bool NoDownload { get; private set; }

        public IEnumerable<FenveZa.Parameters.IParameterReference> Relationships { get; private set; }

        public int RequestedUpdateRate { get; set; }

        public DateTime Time { get; private set; }

        public string ToolTip { get; private set; }

        public FenveZa.Parameters.ParameterType Type { get; private set; }

        public int UnitId { get; private set; }

        /// <summary>
        /// Text within [] that details the unit
        /// </summary>
        public string UnitSymbol { get; private set; }

        public string UnitToolTip { get; private set; }

        public string UpdateRate { get; private set; }

        public string UserNotes { get; set; }

        public FenveZa.Parameters.Values.PValue GetValue()
        {
            return this._pvalue;
        }

        /// <summary>
        /// Unlike the Value setter, this raises no PropertyChanged, so bound listeners are not told
        /// of the change. It always returns ValueStatus.None and checks the value against neither
        /// Minimum nor Maximum.
        /// </summary>
        public FenveZa.Parameters.Values.ValueStatus SetValue(FenveZa.Parameters.Values.PValue value)
        {
            this._pvalue = value;
            return FenveZa.Parameters.Values.ValueStatus.None;
        }

        public FenveZa.Parameters.Values.PValue Value
        {
            get
            {
                return this.GetValue();
            }
            // Raises "Value" on every set, even when the new value equals the old one.
            set
            {
                this._pvalue = value;
                RaisePropertyChanged("Value");
            }
        }

        public FenveZa.Parameters.Values.PValue[] Values { get; set; }


        /// <summary>
        /// Parameter range is dependent on internal workings of the drive, e.g. it derives
        /// its value from other parameters rather than a static max
        /// </summary>
        public bool VariableRange { get; private set; }

        public bool Visible { get; private set; }

        public bool Writeable { get; private set; }

        public bool ModifiedByUser { get; set; }

        /// <summary>
        /// Always null, because this parameter is not linked to a menu object.
        /// </summary>
        public Menus.IMenu ParentMenu { get { return null; } }

        public string Identifier { get; private set; }

        public object Owner { get; private set; }

        public int ParamNumber { get; private set; }

        public int Mask { get; private set; }

        public bool Signed { get; private set; }

        public int Size { get; private set; }


        /// <summary>
        /// Copies the access flags from the file's format. Several flags are stored negated in the
        /// format (NotReadable, NotVisible, NotClonable), so each is inverted here to keep the
        /// positive meaning. Type, MenuNumber and Number are left unchanged.
        /// </summary>
        internal void UpdateFromFormat(ParameterFormat fmt)
        {
            // This replaces the Writeable value of true set by the default constructor.
            this.Writeable = fmt.Writable;
            this.Readable = !fmt.NotReadable;
            this.DisplayFormat = fmt.DisplayFormat;
            // The format's PsuedoReadOnly flag maps to PseudoReadOnly.
            this.PseudoReadOnly = fmt.PsuedoReadOnly;
            this.Filtered = fmt.Filtered;
            this.Destination = fmt.Destination;
            // The format's VariableMax flag maps to VariableRange.
            this.VariableRange = fmt.VariableMax;
            this.Visible = !fmt.NotVisible;
            this.Cloneable = !fmt.NotClonable;
            this.NoDefault = fmt.NoDefault;
            this.Protected = fmt.Protected;
        }
    }
}
