/*
 * Converts device parameters to and from XML "parameter" elements and holds each one as a settable
 * object. FromXml splits the "num" attribute into menu and parameter numbers, builds a Parameter,
 * and maps each known attribute onto it, using DecodeAttributes for the comma-separated access
 * flags and DecodeDataType for the integer type name. ToXml does the reverse: it picks which
 * attributes to write from the option flags and from whether the caption or keypad text was
 * overridden. Parameter keeps its caption and keypad text in TextProperty objects so that
 * overrides can be detected. It also separates a raw InternalValue write from the public Value
 * setter, which marks the parameter as user-modified and raises PropertyChanged.
 */
namespace FenveZa.Parameters.ParameterFile
{
    using Common.Devices;
    using Menus;
    using ParameterFile.Strings;
    using Parameters;
    using Parameters.Values;
    using Properties;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Xml.Linq;

    public static class ParameterSerialiser
    {
        /// <summary>
        /// Returns null when "num" is missing, empty, or not two integers joined by one dot: "3.12"
        /// gives menu 3, parameter 12, while "3", "3.12.1" or "a.b" give null. Attributes that no
        /// case in the switch handles are ignored, and any numeric attribute that fails to parse
        /// falls back to zero.
        /// </summary>
        public static IParameter FromXml(XElement xp)
        {
            var value = GetAttributeValue(xp.Attribute("num"));
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            var parts = value.Split('.');
            if (parts.Length != 2 || !int.TryParse(parts[0], out var menu) || !int.TryParse(parts[1], out var param))
            {
                return null;
            }

            // Starts from the constructor defaults: numeric type, readable, writeable, visible and
            // cloneable, with the value and limits unknown and an empty caption and keypad.
            var p = new Parameter(menu, param);
            // The flag is only recorded during the loop and applied after it, so "dpos" takes
            // effect wherever it sits among the attributes.
            var isFixedPointValue = false;
            foreach (var attribute in xp.Attributes())
            {
                switch (attribute.Name.LocalName)
                {
                    case "num":
                        break;

                    case "value":
                        // InternalValue is used so that the loaded value neither sets
                        // ModifiedByUser nor raises PropertyChanged.
                        p.InternalValue = (PValue)GetDecimalAttributeValue(attribute, decimal.Zero);
                        break;

                    case "description":
                        value = GetAttributeValue(attribute);
                        if (!string.IsNullOrEmpty(value))
                        {
                            // The caption's base text is empty here, so any non-empty description
                            // marks the Caption property as overridden. That makes ToXml write it
                            // back even without the Standard option.
                            p.Caption = value;
                        }

                        break;

                    case "keypad":
                        value = GetAttributeValue(attribute);
                        if (!string.IsNullOrEmpty(value))
                        {
                            p.Keypad = value;
                        }

                        break;

                    case "min":
                        p.Minimum = (PValue)GetDecimalAttributeValue(attribute, decimal.Zero);
                        break;

                    case "max":
                        p.Maximum = (PValue)GetDecimalAttributeValue(attribute, decimal.Zero);
                        break;

                    case "default":
                        p.Default = (PValue)GetDecimalAttributeValue(attribute, decimal.Zero);
                        break;

                    case "unitsid":
                        p.UnitId = GetIntAttributeValue(attribute, 0);
                        break;

                    case "units":
                        p.UnitSymbol = GetAttributeValue(attribute);
                        break;

                    case "name":
                        p.Name = GetAttributeValue(attribute);
                        break;

                    case "displayformat":
                        p.DisplayFormat = GetIntAttributeValue(attribute, 0);
                        break;

                    case "type":
                        // The result is kept only if Enum.TryParse accepts the text. Attributes
                        // are read in document order, so a later "datatype" of "bit" or "boolean"
                        // replaces it with Bit, and a later "type" replaces that in turn.
                        if (Enum.TryParse(GetAttributeValue(attribute), out ParameterType parameterType))
                        {
                            p.Type = parameterType;
                        }

                        break;

                    case "datatype":
                        // Sets Size and Signed. The Signed value set here can still be forced to
                        // true by the negative-value check after the loop.
                        DecodeDataType(GetAttributeValue(attribute), ref p);
                        break;

                    case "attributes":
                        DecodeAttributes(attribute.Value, ref p);
                        break;

                    case "dpos":
                        p.Precision = GetIntAttributeValue(attribute, 0);
                        break;

                    case "fixedpoint":
                        // Only "true" in any letter case counts; "1" or a missing value leaves the
                        // flag false.
                        isFixedPointValue = GetBoolAttributeValue(attribute);
                        break;
                }
            }

            // An inverted range is clamped by lowering the minimum: min 10 and max 5 both end as
            // 5.
            if ((double)p.Minimum > (double)p.Maximum)
            {
                p.Minimum = p.Maximum;
            }

            // A negative loaded value, such as -3, marks the parameter signed even when "datatype"
            // said "uint16".
            if ((double)p.Value < 0.0)
            {
                p.Signed = true;
            }

            // Rebuilds the value and both limits with the precision read from "dpos".
            if (isFixedPointValue)
            {
                p.InternalValue = new PValue(p.InternalValue, p.Precision);
                p.Minimum = new PValue(p.Minimum, p.Precision);
                p.Maximum = new PValue(p.Maximum, p.Precision);
            }

            return p;
        }

        /// <summary>
        /// Always writes "num" as "menu.parameter"; every other attribute depends on the option
        /// flags, fixedPointValue and isUserCustomised. User limits are written only when the
        /// caller both passes isUserCustomised and sets IncludeUserLimits.
        /// </summary>
        public static XElement ToXml(IParameter p, ParameterSerialisationOptions serializeOptions, bool fixedPointValue, bool isUserCustomised)
        {
            var xp = new XElement("parameter");
            xp.Add(new XAttribute("num", string.Format("{0}.{1}", p.MenuNumber, p.Number)));

            var includeLimits = isUserCustomised && (serializeOptions & ParameterSerialisationOptions.IncludeUserLimits) != 0;

            if ((serializeOptions & ParameterSerialisationOptions.IncludeValue) != 0)
            {
                // Written with the invariant culture to match FromXml, which parses decimals with
                // invariant number formatting.
                xp.Add(new XAttribute("value", p.Value.ToString(CultureInfo.InvariantCulture)));

                // When Standard is set, or user limits are written, the limits block below writes
                // "dpos" and "fixedpoint" itself. XElement throws on a duplicate attribute name,
                // so they are skipped here.
                if (fixedPointValue && (serializeOptions & ParameterSerialisationOptions.Standard) == 0
                    && !includeLimits)
                {
                    xp.Add(new XAttribute("fixedpoint", "True"));
                    xp.Add(new XAttribute("dpos", p.Precision));
                }
            }

            if ((serializeOptions & ParameterSerialisationOptions.IncludeDisplayValue) != 0)
            {
                // Formatted through the parameter itself. FromXml has no case for this attribute,
                // so it is output only.
                xp.Add(new XAttribute("displayvalue", p.Value.ToString(p)));
            }

            // Only include description and keypad when using the standard set of serialisation options
            var includeAllLimits = includeLimits || ((serializeOptions & ParameterSerialisationOptions.Standard) != 0 && (serializeOptions & ParameterSerialisationOptions.MinMax) == 0);

            var captionProperty = ((IPropertyAccessor)p).Property("Caption");
            // An overridden property is written under any options, so a customised caption
            // survives even an export that carries only the value.
            if (captionProperty != null && (includeAllLimits || captionProperty.Overridden))
            {
                xp.Add(new XAttribute("description", p.Caption));
            }

            var keypadProperty = ((IPropertyAccessor)p).Property("Keypad");
            if (keypadProperty != null && (includeAllLimits || keypadProperty.Overridden))
            {
                xp.Add(new XAttribute("keypad", p.Keypad));
            }

            // Limits whose status is not OK, such as the Unknown of a fresh Parameter, are left
            // out, so FromXml keeps its default for them on reading.
            if (((serializeOptions & ParameterSerialisationOptions.Standard) != 0) || includeLimits)
            {
                if (p.Minimum.StatusOk)
                {
                    xp.Add(new XAttribute("min", p.Minimum));
                }

                if (p.Maximum.StatusOk)
                {
                    xp.Add(new XAttribute("max", p.Maximum));
                }

                if (p.Default.StatusOk)
                {
                    xp.Add(new XAttribute("default", p.Default));
                }

                // Precision is written unconditionally in this block, even when it is zero.
                xp.Add(new XAttribute("dpos", p.Precision));

                // This can be an empty string when Size is not 1, 8, 16, 32 or 64 and the type is
                // not Bit. DecodeDataType leaves the parameter unchanged for that text.
                xp.Add(new XAttribute("datatype", EncodeDataType(p)));
                xp.Add(new XAttribute("attributes", EncodeAttributes(p)));
                if (p.DisplayFormat > 0)
                {
                    xp.Add(new XAttribute("displayformat", p.DisplayFormat));
                }

                // p.UnitId > 0 overrides p.UnitSymbol hence the else if below.
                if (p.UnitId > 0)
                {
                    xp.Add(new XAttribute("unitsid", p.UnitId));
                }
                else if (!string.IsNullOrEmpty(p.UnitSymbol))
                {
                    xp.Add(new XAttribute("units", p.UnitSymbol));
                }

                if (!string.IsNullOrEmpty(p.Name))
                {
                    xp.Add(new XAttribute("name", p.Name));
                }

                // Written as the enum member name, which Enum.TryParse in FromXml accepts.
                xp.Add(new XAttribute("type", p.Type.ToString()));
                if (fixedPointValue)
                {
                    xp.Add(new XAttribute("fixedpoint", "True"));
                }
            }

            return xp;
        }

        /// <summary>
        /// Splits the upper-cased list on commas and applies each token in order, so "RO,RW" ends
        /// readable and writeable. Tokens are matched exactly, so one with surrounding spaces, such
        /// as " PT", matches nothing and is ignored, as are unknown tokens. Flags whose token is
        /// absent keep their current values.
        /// </summary>
        public static void DecodeAttributes(string attributeList, ref Parameter p)
        {
            var tokens = attributeList.ToUpper().Split(',');
            foreach (var t in tokens)
            {
                switch (t)
                {
                    case "RO":
                        p.Writeable = false;
                        p.Readable = true;
                        break;
                    case "WO":
                        p.Writeable = true;
                        p.Readable = false;
                        break;
                    case "RW":
                        p.Writeable = true;
                        p.Readable = true;
                        break;
                    case "PT":
                        p.Protected = true;
                        break;
                    case "NV":
                        p.Visible = false;
                        break;
                    case "NC":
                        p.Cloneable = false;
                        break;
                    case "RA":
                        p.RatingDepedent = true;
                        break;
                    case "ND":
                        p.NoDefault = true;
                        break;
                    case "VM":
                        p.VariableRange = true;
                        break;
                    case "DE":
                        // DE also marks the parameter as a parameter pointer. EncodeAttributes
                        // does not write that flag, but reading "DE" sets it again.
                        p.Destination = true;
                        p.IsParameterPointer = true;
                        break;
                    case "FI":
                        p.Filtered = true;
                        break;
                    case "PR":
                        p.PseudoReadOnly = true;
                        break;
                    case "NS":
                        p.NoDownload = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Emits tokens in the spelling DecodeAttributes reads, comma-separated, with the trailing
        /// comma trimmed: readable, not writeable and protected gives "RO,PT". A parameter that is
        /// neither readable nor writeable gets no access token, and one with no flags gives an
        /// empty string.
        /// </summary>
        public static string EncodeAttributes(IParameter p)
        {
            var attributes = new System.Text.StringBuilder();

            if (p.Readable && !p.Writeable)
            {
                attributes.Append("RO,");
            }

            if (!p.Readable && p.Writeable)
            {
                attributes.Append("WO,");
            }

            if (p.Readable && p.Writeable)
            {
                attributes.Append("RW,");
            }

            if (p.Protected)
            {
                attributes.Append("PT,");
            }

            if (!p.Visible)
            {
                attributes.Append("NV,");
            }

            if (!p.Cloneable)
            {
                attributes.Append("NC,");
            }

            if (p.RatingDepedent)
            {
                attributes.Append("RA,");
            }

            if (p.NoDefault)
            {
                attributes.Append("ND,");
            }

            if (p.VariableRange)
            {
                attributes.Append("VM,");
            }

            if (p.Destination)
            {
                attributes.Append("DE,");
            }

            if (p.Filtered)
            {
                attributes.Append("FI,");
            }

            if (p.PseudoReadOnly)
            {
                attributes.Append("PR,");
            }

            if (p.NoDownload)
            {
                attributes.Append("NS,");
            }

            return attributes.ToString().TrimEnd(',');
        }

        /// <summary>
        /// Matches case-insensitively, so "UInt16" and "uint16" both give a 16-bit unsigned size.
        /// Only the bit forms change Type, and unknown or empty text leaves the parameter
        /// unchanged.
        /// </summary>
        public static void DecodeDataType(string dataType, ref Parameter p)
        {
            switch (dataType.ToLower())
            {
                case "bit":
                case "boolean":
                    p.Size = 1;
                    p.Signed = false;
                    p.Type = ParameterType.Bit;
                    break;
                case "int8":
                    p.Size = 8;
                    p.Signed = true;
                    break;
                case "uint8":
                    p.Size = 8;
                    p.Signed = false;
                    break;
                case "int16":
                    p.Size = 16;
                    p.Signed = true;
                    break;
                case "uint16":
                    p.Size = 16;
                    p.Signed = false;
                    break;
                case "int32":
                    p.Size = 32;
                    p.Signed = true;
                    break;
                case "uint32":
                    p.Size = 32;
                    p.Signed = false;
                    break;
                case "int64":
                    p.Size = 64;
                    p.Signed = true;
                    break;
                case "uint64":
                    p.Size = 64;
                    p.Signed = false;
                    break;
            }
        }

        /// <summary>
        /// The checks run in this order, so a Bit type wins over any Size: Type Bit with Size 16
        /// encodes as "Boolean". Any other size, including the 0 of a freshly constructed
        /// Parameter, gives an empty string.
        /// </summary>
        public static string EncodeDataType(IParameter p)
        {
            if (p.Size == 1 || p.Type == ParameterType.Bit)
            {
                return "Boolean";
            }

            if (p.Size == 8)
            {
                return p.Signed ? "Int8" : "UInt8";
            }

            if (p.Size == 16)
            {
                return p.Signed ? "Int16" : "UInt16";
            }

            if (p.Size == 32)
            {
                return p.Signed ? "Int32" : "UInt32";
            }

            if (p.Size == 64)
            {
                return p.Signed ? "Int64" : "UInt64";
            }

            return string.Empty;
        }

        /// <summary>
        /// A missing attribute yields an empty string, which FromXml treats the same as an empty
        /// value.
        /// </summary>
        private static string GetAttributeValue(XAttribute attr)
        {
            if (attr != null)
            {
                return attr.Value;
            }

            return "";
        }

        /// <summary>
        /// Returns false both when the attribute is missing and when its text does not parse as a
        /// boolean.
        /// </summary>
        private static bool GetBoolAttributeValue(XAttribute attr)
        {
            var returnValue = false;
            if (attr != null)
            {
                bool.TryParse(attr.Value, out returnValue);
            }

            return returnValue;
        }

        /// <summary>
        /// Reports whether parsing succeeded, and leaves value false on failure.
        /// </summary>
        private static bool GetBoolAttributeValue(XAttribute attr, out bool value)
        {
            value = false;
            return attr != null && bool.TryParse(attr.Value, out value);
        }

        /// <summary>
        /// "12" gives 12, while "12.5" or a missing attribute gives fallback.
        /// </summary>
        private static int GetIntAttributeValue(XAttribute attr, int fallback)
        {
            return GetIntAttributeValue(attr, out var returnValue) ? returnValue : fallback;
        }

        private static bool GetIntAttributeValue(XAttribute attr, out int value)
        {
            value = 0;
            return attr != null && int.TryParse(attr.Value, out value);
        }

        private static decimal GetDecimalAttributeValue(XAttribute attr, decimal fallback)
        {
            return GetDecimalAttributeValue(attr, out var returnValue) ? returnValue : fallback;
        }

        /// <summary>
        /// NumberStyles.Number with the invariant format accepts a sign, '.' as the decimal point
        /// and ',' as the group separator, but no exponent. So "1,000.5" parses, while "1e3" makes
        /// the overload above return its fallback.
        /// </summary>
        private static bool GetDecimalAttributeValue(XAttribute attr, out decimal value)
        {
            value = 0;
            return attr != null && decimal.TryParse(attr.Value, NumberStyles.Number, NumberFormatInfo.InvariantInfo, out value);
        }
    }

    /// <summary>
    /// A settable model of one parameter; only Caption, Keypad and Value do more than store a
    /// field.
    /// </summary>
    public class Parameter : IParameter, IPropertyAccessor, INotifyPropertyChanged
    {
        /// <summary>
        /// Caption and keypad text are kept as TextProperty objects so that Property can hand them
        /// out and ToXml can ask whether they were overridden.
        /// </summary>
        private readonly IStringProperty _keypadProperty;
        private readonly IStringProperty _captionProperty;

        /// <summary>
        /// Names under which Property returns the caption and keypad objects.
        /// </summary>
        private const string CaptionProperty = "Caption";
        private const string KeypadProperty = "Keypad";

        public event PropertyChangedEventHandler PropertyChanged;

        public Parameter()
            : this(0, 0, PValue.Unknown, string.Empty, string.Empty)
        {
        }

        public Parameter(int menu, int param)
            : this(menu, param, PValue.Unknown, string.Empty, string.Empty)
        {
        }

        public Parameter(int menu, int param, PValue value)
            : this(menu, param, value, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Backing store shared by Value, GetValue and InternalValue.
        /// </summary>
        private PValue _pvalue = PValue.Unknown;

        /// <summary>
        /// Every other constructor ends up here. The value goes through InternalValue so a new
        /// parameter is not marked modified, and Signed follows the sign of the given value. Null
        /// captions become empty base texts that may be overridden.
        /// </summary>
        public Parameter(int menu, int param, PValue value, string caption, string keypadCaption = "")
        {
            this.MenuNumber = menu;
            this.Number = param;
            this.Identifier = ParameterNumber.Format(menu, param, ParameterNumberFormat.UiFormat);
            this.Type = ParameterType.Numeric;
            this.Readable = true;
            this.Writeable = true;
            this.Visible = true;
            this.Cloneable = true;
            this.InternalValue = value;
            this.ModifiedByUser = false;
            this.Default = PValue.Unknown;
            this.Minimum = PValue.Unknown;
            this.Maximum = PValue.Unknown;
            this.Signed = (double)value < 0.0;
            this._captionProperty = new TextProperty(PropertyType.String, CaptionProperty, caption ?? string.Empty, true);
            this._keypadProperty = new TextProperty(PropertyType.String, KeypadProperty, keypadCaption ?? string.Empty, true);
            this.Groups = new List<IGroup>();
        }

        /// <summary>
        /// Runs the default constructor first, then overwrites its state from p. The value is p's
        /// Default when requested and p's value status is not OK, and p's value otherwise.
        /// dontSetModifiedFlag chooses InternalValue, which leaves ModifiedByUser false, over the
        /// Value setter, which sets it true. Groups stays the new empty list, and Help, ToolTip,
        /// Image, MetaData, Mask and IsParameterPointer are not copied.
        /// </summary>
        public Parameter(IParameter p, bool dontSetModifiedFlag, bool useDefaultValueIfStatusNotOk = false) : this()
        {
            this.MenuNumber = p.MenuNumber;
            this.Number = p.Number;

            if (useDefaultValueIfStatusNotOk && !p.Value.StatusOk)
            {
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
            // When p exposes its caption as an IStringProperty, the copy keeps p's base text and
            // overridden state. Otherwise p's current caption becomes the new base text, so the
            // copy starts not overridden.
            var captionProp = (p as IPropertyAccessor).Property(CaptionProperty) as IStringProperty;
            this._captionProperty = captionProp != null ? new TextProperty(captionProp) : new TextProperty(PropertyType.String, CaptionProperty, p.Caption, true);
            var keypadProp = (p as IPropertyAccessor).Property(KeypadProperty) as IStringProperty;
            this._keypadProperty = keypadProp != null ? new TextProperty(keypadProp) : new TextProperty(PropertyType.String, KeypadProperty, p.Keypad, true);
            this.Minimum = p.Minimum;
            this.Maximum = p.Maximum;
            this.Default = p.Default;
            this.UnitSymbol = p.UnitSymbol;
            this.UnitId = p.UnitId;
            this.Cloneable = p.Cloneable;
            this.Destination = p.Destination;
            this.DisplayFormat = p.DisplayFormat;
            this.Filtered = p.Filtered;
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

            // The mnemonic caption list is taken only for Enum parameters.
            if (this.Type == ParameterType.Enum)
            {
                this.MnemonicCaptionList = p.MnemonicCaptionList;
            }
        }

        /// <summary>
        /// Menu and parameter numbers stay 0 from the default constructor.
        /// </summary>
        public Parameter(string objectname) : this()
        {
            this.Name = objectname;
            this.Groups = new List<IGroup>();
        }

        public override string ToString()
        {
            return this.Caption ?? string.Empty;
        }

        /// <summary>
        /// In this class only the Value setter raises this event.
        /// </summary>
        protected void RaisePropertyChanged(string PropertyName)
        {
            if (this.PropertyChanged != null)
            {
                // if there is something listening to the event then fire the event 
                this.PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        public string Image { get; set; }

        public string MetaData { get; set; }

        public int MenuNumber { get; set; }

        public int ParamNumber => this.Number;
        
        /// <summary>
        /// The setter silently drops the text when the keypad property is not overridable. The
        /// constructors that build a new property always make it overridable, but a copied property
        /// keeps the source's setting.
        /// </summary>
        public string Keypad
        {
            get => this._keypadProperty.Value;

            set
            {
                if (_keypadProperty.Overridable)
                {
                    _keypadProperty.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets device specific parameter descriptions
        /// </summary>
        public string Caption
        {
            get => this._captionProperty.Value;

            // Follows the same rule as Keypad: the text is ignored unless the caption property is
            // overridable. Setting a text that differs from the base text makes Overridden true.
            set
            {
                if (_captionProperty.Overridable)
                {
                    _captionProperty.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether parameter is a 'Parameter Pointer'.
        /// </summary>
        public bool IsParameterPointer { get; set; }

        public bool Cloneable { get; set; }

        public int Count { get; private set; }

        public PValue Default { get; set; }

        public IEnumerable<IParameterReference> Dependencies { get; set; }

        public bool Destination { get; set; }

        public int DisplayFormat { get; set; }

        public bool Filtered { get; set; }

        public bool NoDownload { get; set; }

        public IEnumerable<IGroup> Groups { get; set; }

        public string Help { get; set; }

        public PValue Maximum { get; set; }

        public PValue Minimum { get; set; }

        public bool Mnemonic { get; set; }

        public string MnemonicCaption { get; set; }

        public IEnumerable<IEnum> MnemonicCaptionList { get; set; }

        public string MnemonicHelp { get; set; }

        public IEnumerable<IEnum> MnemonicHelpList { get; set; }

        public string MnemonicToolTip { get; set; }

        public IEnumerable<IEnum> MnemonicToolTipList { get; set; }

        public void SetMonitoring(object user, bool monitoringOn)
        {
        }

        public string Name { get; set; }

        public string Identifier { get; set; }

        public bool NoDefault { get; set; }

        public int Number { get; set; }

        public int Precision { get; set; }

        /// <summary>
        /// Names are matched exactly and case-sensitively; any other name gives null, which ToXml
        /// checks for.
        /// </summary>
        public IProperty Property(string name)
        {
            switch (name)
            {
                case CaptionProperty:
                    return this._captionProperty;
                case KeypadProperty:
                    return this._keypadProperty;
            }

            return null;
        }

        public IEnumerable<IProperty> Properties { get; set; }

        public bool Protected { get; set; }

        public bool PseudoReadOnly { get; set; }

        public bool RatingDepedent { get; set; }

        public bool Readable { get; set; }

        public IEnumerable<IParameterReference> Relationships { get; set; }

        public int RequestedUpdateRate { get; set; }

        public DateTime Time { get; set; }

        public string ToolTip { get; set; }

        public ParameterType Type { get; set; }

        public int UnitId { get; set; }

        public string UnitSymbol { get; set; }

        public string UnitToolTip { get; set; }

        public string UpdateRate { get; set; }

        public string UserNotes { get; set; }

        public PValue GetValue()
        {
            return _pvalue;
        }

        /// <summary>
        /// Goes through the Value setter, so it marks the parameter modified and raises
        /// PropertyChanged. It always reports Ok and does not check Minimum or Maximum.
        /// </summary>
        public ValueStatus SetValue(PValue value)
        {
            Value = value;
            return ValueStatus.Ok;
        }

        public PValue Value
        {
            get => this.GetValue();
            // There is no equality check, so assigning the current value still sets ModifiedByUser
            // and raises the event.
            set
            {
                this._pvalue = value;
                this.ModifiedByUser = true;
                this.RaisePropertyChanged("Value");
            }
        }

        public PValue[] Values { get; set; }

        public bool VariableRange { get; set; }

        public bool Visible { get; set; }

        public bool Writeable { get; set; }

        public bool ModifiedByUser { get; set; }

        public IMenu ParentMenu { get; set; }

        public object Owner { get; internal set; }

        /// <summary>
        /// Packs the menu into the upper bits: menu 3, parameter 12 gives 3 × 65536 + 12 = 196620.
        /// Results stay distinct while Number is within 0..65535.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.MenuNumber << 16) + this.Number;
        }

        public int Size { get; set; }

        public bool Signed { get; set; }

        public int Mask { get; set; }

        /// <summary>
        /// Writes the backing field directly, so loading and copying can set a value without
        /// marking it modified or notifying listeners.
        /// </summary>
        internal PValue InternalValue
        {
            get => _pvalue;
            set => _pvalue = value;
        }
    }
}
