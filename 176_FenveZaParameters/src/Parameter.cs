using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using FenveZa.Common;
using FenveZa.Common.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.Raw;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Parameters
{
    /// <summary>
    /// The parameter.
    /// </summary>
    [DebuggerDisplay("P{Identifier} = {Value} ({Value.Status}) - Type {Type}, Range: {Minimum.Value}-{Maximum.Value}. Def: {Default.Value}. DP: {Precision}")]
    public class Parameter : IParameter, IPropertyAccessor, INotifyPropertyChanged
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
        /// The parameter object property
        /// </summary>
        private PValue _pvalue = PValue.Unknown;

        /// <summary>
        /// Event fired when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property names
        /// </summary>
        private const string CaptionProperty = "Caption";
        /// <summary>
        /// Property() uses these names as its keys, and the copy constructor uses them to fetch the
        /// source's properties, so renaming them breaks both.
        /// </summary>
        private const string KeypadProperty = "Keypad";

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Parameter"/> class.
        /// </summary>
        public Parameter() : this(0, 0, PValue.Unknown, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Parameter"/> class.
        /// </summary>
        /// <param name="menu">
        /// The menu.
        /// </param>
        /// <param name="param">
        /// The param.
        /// </param>
        public Parameter(int menu, int param)
            : this(menu, param, PValue.Unknown, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Parameter"/> class.
        /// </summary>
        /// <param name="menu">
        /// The menu.
        /// </param>
        /// <param name="param">
        /// The param.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public Parameter(int menu, int param, PValue value)
            : this(menu, param, value, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Parameter"/> class.
        /// </summary>
        /// <param name="menu">
        /// The menu.
        /// </param>
        /// <param name="param">
        /// The param.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="caption">
        /// The caption.
        /// </param>
        /// <param name="keypadCaption">
        /// The keypad caption.
        /// </param>
        public Parameter(int menu, int param, PValue value, string caption, string keypadCaption = "")
        {
            // Defaults for a new parameter: numerical, readable, writeable, visible and cloneable,
            // with unknown limits and default and with no groups.
            this.MenuNumber = menu;
            this.Number = param;
            // The identifier is fixed here from the arguments. Later changes to MenuNumber or
            // Number do not update it.
            this.Identifier = ParameterNumber.Format(menu, param, ParameterNumberFormat.FullStop);
            this.Type = ParameterType.Numeric;
            this.Readable = true;
            this.Writeable = true;
            this.Visible = true;
            this.Cloneable = true;
            // The value goes in through InternalValue, so constructing a parameter never sets
            // ModifiedByUser or raises PropertyChanged.
            this.InternalValue = value;
            this.ModifiedByUser = false;
            this.Default = PValue.Unknown;
            this.Minimum = PValue.Unknown;
            this.Maximum = PValue.Unknown;
            // Signedness is first guessed from the initial value. UpdateAttributes overwrites it
            // for non-bit types.
            this.Signed = value < 0;

            _captionProperty = new StringProperty(PropertyType.Informative, CaptionProperty, caption ?? string.Empty, true);
            _keypadProperty = new StringProperty(PropertyType.Informative, KeypadProperty, keypadCaption ?? string.Empty, true);
            // Groups is never null after construction, so callers can enumerate it without a
            // check.
            this.Groups = new List<IGroup>(); 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Parameter"/> class.
        /// </summary>
        /// <param name="p">
        /// The p.
        /// </param>
        /// <param name="dontSetModifiedFlag">
        /// Don't set the modified flag; used when loading parameters
        /// from the recipe file.
        /// </param>
        /// <param name="useDefaultValueIfStatusNotOk">
        /// Optional. Use Default value if the Status property is not OK. Used primarily
        /// for parameters that remain invalid after a device reset. If true, the parameter value is optionally assigned 
        /// based on the value of the dontSetModifiedFlag flag
        /// </param>
        public Parameter(IParameter p, bool dontSetModifiedFlag, bool useDefaultValueIfStatusNotOk = false)
            : this()
        {
            // The parameterless constructor has already run, so anything not assigned below keeps
            // its default. For example, Groups stays empty, and Help, ToolTip, Mask, Dependencies
            // and Values are not carried over.
            this.MenuNumber = p.MenuNumber;
            this.Number = p.Number;

            // The source's default replaces its value only when this is requested and the source
            // value's status is not OK. Otherwise the value is copied as it is.
            if ((useDefaultValueIfStatusNotOk) && (p.Value.StatusOk == false))
            {
                // Loading paths pass true, so the copy is not flagged as a user change. Going
                // through Value instead sets ModifiedByUser and raises PropertyChanged.
                if (dontSetModifiedFlag)
                {
                    this.InternalValue = p.Default;
                }
                else
                {
                    this.Value = p.Default;
                }
            }
            else
            {
                if (dontSetModifiedFlag)
                {
                    this.InternalValue = p.Value;
                }
                else
                {
                    this.Value = p.Value;
                }
            }

            this.Precision = p.Precision;
            this.Name = p.Name;
            this.ParentMenu = p.ParentMenu;
            // When the source exposes a string property, it is copied through the StringProperty
            // copy constructor so its state carries over. Otherwise a fresh property is built from
            // the plain text.
            var cp = (p.Property(Parameter.CaptionProperty)) as IStringProperty;
            this._captionProperty = cp != null ? new StringProperty(cp) : new StringProperty(PropertyType.Informative, Parameter.CaptionProperty, p.Caption, true);
            cp = (p.Property(Parameter.KeypadProperty)) as IStringProperty;
            this._keypadProperty = cp != null ? new StringProperty(cp) : new StringProperty(PropertyType.Informative, Parameter.KeypadProperty, p.Keypad, true);
            this.Minimum = p.Minimum;
            this.Maximum = p.Maximum;
            this.Default = p.Default;
            this.UnitSymbol = p.UnitSymbol;
            this.UnitId = p.UnitId;
            this.Cloneable = p.Cloneable;
            this.Destination = p.Destination;
            this.DisplayFormat = p.DisplayFormat;
            this.Filtered = p.Filtered;
            // This replaces the identifier that the parameterless constructor built from menu 0
            // and parameter 0.
            this.Identifier = p.Identifier;
            this.Mnemonic = p.Mnemonic;
            this.NoDefault = p.NoDefault;
            this.NoDownload = p.NoDownload;
            this.Protected = p.Protected;
            this.PseudoReadOnly = p.PseudoReadOnly;
            this.RatingDepedent = p.RatingDepedent;
            this.Readable = p.Readable;
            this.Signed = p.Signed;
            this.Size = p.Size;
            this.Type = p.Type;
            this.VariableRange = p.VariableRange;
            this.Visible = p.Visible;
            this.Writeable = p.Writeable;
            this.Time = p.Time;
            
            // Mnemonic captions are only carried over for mnemonic-typed parameters. The list
            // reference is shared with the source rather than rebuilt.
            if (this.Type == ParameterType.Enum)
            {
                this.MnemonicCaptionList = p.MnemonicCaptionList;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Parameter"/> class.
        /// </summary>
        /// <param name="objectname">
        /// The objectname.
        /// </param>
        public Parameter(string objectname)
            : this()
        {
            // Menu and parameter numbers stay 0, so the identifier and hash code are those of
            // parameter 0.0 until the numbers are set.
            this.Name = objectname;
            this.Groups = new List<IGroup>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the caption of this parameter.
        /// </summary>
        /// <returns>
        /// The caption of this parameter.
        /// </returns>
        public override string ToString()
        {
            // Caption is read twice, once for the null test and once for the result.
            return this.Caption != null ? this.Caption : string.Empty;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="PropertyName">
        /// Name of the property.
        /// </param>
        protected void RaisePropertyChanged(string PropertyName)
        {
            // The event is raised only when a handler is attached.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the image of the parameter.
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// Gets or sets the metadata of the parameter.
        /// </summary>
        public string MetaData { get; set; }

        /// <summary>
        /// Gets or sets the menu number.
        /// </summary>
        public int MenuNumber { get; set; }

        /// <summary>
        /// Gets the parameter number (this is a read-only alias for Number).
        /// </summary>
        public int ParamNumber
        {
            get
            {
                return this.Number;
            }
        }

        /// <summary>
        /// Gets or sets the Keypad caption.
        /// </summary>
        public string Keypad
        {
            get
            {
                return this._keypadProperty.Value;
            }

            set
            {
                if (this._keypadProperty.Overridable)
                {
                    this._keypadProperty.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        public string Caption
        {
            get
            {
                return this._captionProperty.Value;
            }

            set
            {
                if (this._captionProperty.Overridable)
                {
                    this._captionProperty.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is parameter pointer.
        /// </summary>
        public bool IsParameterPointer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether cloneable.
        /// </summary>
        public bool Cloneable { get; set; }

        /// <summary>
        /// Gets the count.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        public PValue Default { get; set; }

        /// <summary>
        /// Gets or sets the dependencies.
        /// </summary>
        public IEnumerable<IParameterReference> Dependencies { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether destination.
        /// </summary>
        public bool Destination { get; set; }

        /// <summary>
        /// Gets or sets the display format.
        /// </summary>
        public int DisplayFormat { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is filtered.
        /// </summary>
        public bool Filtered { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether no download.
        /// </summary>
        public bool NoDownload { get; set; }

        /// <summary>
        /// Gets or sets the groups.
        /// </summary>
        public IEnumerable<IGroup> Groups { get; set; }
        
        /// <summary>
        /// Gets or sets the help.
        /// </summary>
        public string Help { get; set; }

        /// <summary>
        /// Gets or sets the maximum.
        /// </summary>
        public PValue Maximum { get; set; }

        /// <summary>
        /// Gets or sets the minimum.
        /// </summary>
        public PValue Minimum { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether mnemonic.
        /// </summary>
        public bool Mnemonic { get; set; }
        
        /// <summary>
        /// Gets or sets the mnemonic caption.
        /// </summary>
        /// <remarks>
        /// Only use if the type is mnemonic.
        /// </remarks>
        public string MnemonicCaption { get; set; }

        /// <summary>
        /// Gets or sets the list of mnemonic captions.
        /// </summary>
        /// <remarks>
        /// Only used if the type is mnemonic.
        /// </remarks>
        public IEnumerable<IEnum> MnemonicCaptionList { get; set; }

        /// <summary>
        /// Gets or sets the mnemonic help.
        /// </summary>
        /// <remarks>
        /// Only used for mnemonics.
        /// </remarks>
        public string MnemonicHelp { get; set; }

        /// <summary>
        /// Gets or sets the list of mnemonic helps.
        /// </summary>
        /// <remarks>
        /// Only used if the type is mnemonic.
        /// </remarks>
        public IEnumerable<IEnum> MnemonicHelpList { get; set; }

        /// <summary>
        /// Gets or sets the mnemonic tool tip.
        /// </summary>
        /// <remarks>
        /// Only use if the type is mnemonic.
        /// </remarks>
        public string MnemonicToolTip { get; set; }

        /// <summary>
        /// Gets or sets the list of mnemonic tool tips.
        /// </summary>
        /// <remarks>
        /// Only used if the type is mnemonic.
        /// </remarks>
        public IEnumerable<IEnum> MnemonicToolTipList { get; set; }

        public void SetMonitoring(object user, bool monitoringOn)
        {
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the object name.
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether no default.
        /// </summary>
        public bool NoDefault { get; set; }

        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Gets or sets the precision.
        /// </summary>
        public int Precision { get; set; }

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
            switch (name)
            {
                case Parameter.CaptionProperty:
                    return _captionProperty;
                case Parameter.KeypadProperty:
                    return _keypadProperty;
                default:
                    // Any name other than the two caption keys gives null, so callers must check
                    // the result.
                    return null;
            }
        }

        /// <summary>
        /// Gets or sets the properties.
        /// </summary>
        public IEnumerable<IProperty> Properties { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether protected.
        /// </summary>
        public bool Protected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether pseudo read only.
        /// </summary>
        public bool PseudoReadOnly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether rating depedent.
        /// </summary>
        public bool RatingDepedent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether readable.
        /// </summary>
        public bool Readable { get; set; }

        /// <summary>
        /// Gets or sets the relationships.
        /// </summary>
        public IEnumerable<IParameterReference> Relationships { get; set; }
        
        /// <summary>
        /// Gets or sets the requested update rate.
        /// </summary>
        public int RequestedUpdateRate { get; set; }

        /// <summary>
        /// Gets or sets the time of last request.
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// Gets or sets the tool tip.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public ParameterType Type { get; set; }

        /// <summary>
        /// Gets or sets the unit id.
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// Gets or sets the unit symbol.
        /// </summary>
        public string UnitSymbol { get; set; }

        /// <summary>
        /// Gets or sets the unit tool tip.
        /// </summary>
        public string UnitToolTip { get; set; }

        /// <summary>
        /// Gets or sets the update rate.
        /// </summary>
        public string UpdateRate { get; set; }

        /// <summary>
        /// Gets or sets the User Notes.
        /// </summary>
        public string UserNotes { get; set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>
        /// The <see cref="PValue"/>.
        /// </returns>
        public PValue GetValue()
        {
            return _pvalue;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="ValueStatus"/>.
        /// </returns>
        public ValueStatus SetValue(PValue value)
        {
            // This applies no range, writeability or type check against Minimum and Maximum. It
            // always reports Ok and always marks the parameter as modified.
            this.Value = value;
            return ValueStatus.Ok;
        }

        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        public PValue Value
        {
            get
            {
                return this.GetValue();
            }

            set
            {
                // Every assignment sets ModifiedByUser and raises PropertyChanged, even when the
                // new value equals the old one. Use InternalValue to avoid both.
                _pvalue = value;
                this.ModifiedByUser = true;
                this.RaisePropertyChanged("Value"); // Notify user interfaces of change
            }
        }
        
        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        public PValue[] Values { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether variable range.
        /// </summary>
        public bool VariableRange { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether visible.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether writeable.
        /// </summary>
        public bool Writeable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether modified by user.
        /// </summary>
        public bool ModifiedByUser { get; set; }

        /// <summary>
        /// Gets or sets the parameter menu that this parameter belongs to.
        /// </summary>
        public IMenu ParentMenu { get; set; }

        /// <summary>
        /// Gets or sets the property name that identifies the owner/device/resource/etc. containing this resource.
        /// </summary>
        /// <remarks>
        /// This may be null for resources that were not created from a plant device (e.g. created via the resource wizard).
        /// </remarks>
        public object Owner { get; internal set; }

        /// <summary>
        /// Have to rewrite this as we hit issues when comparing parameters.
        /// Essentially because we want to hash two objects that are identical,
        /// we cannot use reference / memory locations to calculate the hash, thus the generic
        /// Object.GetHashCode() is useless here. Calculate a hash manually.
        /// </summary>
        /// <returns>Hash code for parameter.</returns>
        public override int GetHashCode()
        {
            // The menu goes in the upper 16 bits and the parameter in the lower. For example, menu
            // 10 and parameter 2 give 655360 + 2 = 655362. Codes stay distinct only while Number
            // is within 0 to 65535, and a menu of 32768 or more wraps into negative values. Both
            // inputs are mutable, so changing them while the parameter sits in a hashed collection
            // loses it.
            return (this.MenuNumber << 16) + this.Number;
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether signed.
        /// </summary>
        public bool Signed { get; set; }
        
        /// <summary>
        /// Gets or sets the mask.
        /// </summary>
        public int Mask { get; set; }
        
        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets or sets the internal private field for the value of this parameter. This allows setting of the value without
        /// raising the change event.
        /// </summary>
        internal PValue InternalValue
        {
            get
            {
                return this._pvalue;
            }

            set
            {
                // This writes the backing field only. ModifiedByUser is left alone and no
                // PropertyChanged is raised.
                this._pvalue = value;
            }
        }

        /// <summary>
        /// Copies the definition of a parameter to another.
        /// </summary>
        /// <param name="fmt">
        /// The format of the new parameter.
        /// </param>
        public void UpdateAttributes(ParameterFormat fmt)
        {
            // Several format flags are stored negated (NotReadable, NotVisible, NotCloneable) and
            // are inverted here.
            this.Writeable = fmt.Writable;
            this.Readable = !fmt.NotReadable;
            this.PseudoReadOnly = fmt.PseudoReadOnly;
            this.Filtered = fmt.Filtered;
            this.Destination = fmt.Destination;
            this.VariableRange = fmt.VariableMax;
            this.Visible = !fmt.NotVisible;
            this.Cloneable = !fmt.NotCloneable;
            this.NoDefault = fmt.NoDefault;
            this.Protected = fmt.Protected;
            this.RatingDepedent = fmt.RatingDependent;
            // The mnemonic flag follows the format's string-parameter flag.
            this.Mnemonic = fmt.StringParameter;
            this.UnitId = fmt.Units;
            this.DisplayFormat = fmt.DisplayFormat;
            this.Precision = fmt.DecimalPlaces;

            // Type is not set by this method, so it must already be correct before the call. The
            // BU flag means different things depending on it.
            if (this.Type == ParameterType.Bit)
            {
                // For bit parameters, BU supplies the default value and Signed is left unchanged.
                this.Default = fmt.BU;
            }
            else
            {
                // For all other types, a set BU flag means unsigned, and this overrides the sign
                // guessed in the constructor.
                this.Signed = !fmt.BU;
            }
        }
        #endregion
    }
}
