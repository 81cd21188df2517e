using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using FenveZa.CommsServer;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Devices.Properties;
using FenveZa.Setup.Services.Devices.EtherCAT;
using FenveZa.Setup.ViewModels;
using NLog;
using System.Text;
using System.Linq;

namespace FenveZa.Setup.Controls.Devices.EtherCAT.ObjectViewer
{
    /// <summary>
    /// Base ViewModel class for each displayed item in the Service data (SDO) list 
    /// </summary>
    public class ObjectBase : PropertyChangedBase
    {
        #region Constants and Fields

        /// <summary>
        /// Generic Logger
        /// </summary>
        protected static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Spacing for child items
        /// </summary>
        protected const string Tab = "    ";

        /// <summary>
        /// Local value store
        /// </summary>
        private PValue _value;

        /// <summary>
        /// Status text
        /// </summary>
        private string _statusText;

        /// <summary>
        /// Update status
        /// </summary>
        private ItemStatus _status;

        /// <summary>
        /// Does this object have values mapping to one or more PDO objects, if so do not read or write values
        /// </summary>
        private ObjectBase _mapped;

        /// <summary>
        /// For when no index is entered
        /// </summary>
        private const string BlankString = "----";

        /// <summary>
        /// Switch to enable/disable PDO items (i.e. to only show SDO in the display list)
        /// </summary>
        private bool _showItem = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectBase"/> class. 
        /// </summary>
        /// <param name="index">
        /// The index (byte 1 and 2)
        /// </param>
        /// <param name="subIndex">
        /// The sub index (byte 3)
        /// </param>
        internal ObjectBase(int index, int subIndex)
        {
            Index = index;
            SubIndex = subIndex;
            // Only the sub-index 0 row shows the index, so child rows under a parent appear
            // grouped beneath it; e.g. index 0x6064 gives "0x6064" while sub-index 2 gives an
            // empty index column and "0x02".
            IndexString = subIndex == 0 ? $"0x{index:X}" : string.Empty;
            SubIndexString = $"0x{subIndex:X2}";

            // Must run after Index and SubIndex are assigned, because the format is chosen from
            // both.
            SetDisplayFormat();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Display format of the string
        /// </summary>
        public DisplayFormat DisplayFormat { get; private set; }

        /// <summary>
        /// Is this object a PDO mapping
        /// </summary>
        protected bool IsPdoMapping => Index >= 0x1600 && Index <= 0x1A09;

        /// <summary>
        /// Gets the index as a string
        /// </summary>
        public string IndexString { get; }

        /// <summary>
        /// Gets the index
        /// </summary>
        public long Index { get; }

        /// <summary>
        /// Gets the subIndex value
        /// </summary>
        public long SubIndex { get; }

        /// <summary>
        /// Gets the subIndex as a string
        /// </summary>
        public string SubIndexString { get; }

        /// <summary>
        /// Gets the name
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the type
        /// </summary>
        public string Type { get; internal set; }

        /// <summary>
        /// Gets the bit size
        /// </summary>
        public int BitSize { get; internal set; }

        /// <summary>
        /// Gets the flags
        /// </summary>
        public string Flags { get; internal set; }

        /// <summary>
        /// Flag to show or hide a row
        /// </summary>
        public bool ShowItem
        {
            get => _showItem;

            internal set
            {
                if (value == _showItem)
                {
                    return;
                }

                _showItem = value;
                OnPropertyChanged(nameof(ShowItem));
            }
        }

        /// <summary>
        /// Gets a summary to use to filter search results
        /// </summary>
        public string SearchString => $"{Name}.0x{Index:X}.0x{SubIndex:X2}";

        /// <summary>
        /// Gets the help id
        /// </summary>
        public virtual string HelpId => _mapped?.HelpId ?? (IsPdoMapping ? $"obj-0x{Index:X}" : $"obj-0x{Index:X}_0x{SubIndex:X2}");

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public PValue Value
        {
            // A mapped object reports the value of the object it points at, so the local store is
            // ignored while a mapping is set.
            get => _mapped?.Value ?? _value;

            set
            {
                // Equals is called on the incoming value, so this setter expects a non-null
                // PValue.
                if (value.Equals(_value))
                {
                    return;
                }

                _value = value;
                OnPropertyChanged(nameof(Value));
                OnPropertyChanged(nameof(ValueString));
            }
        }

        /// <summary>
        /// Gets the value as a string
        /// </summary>
        public string ValueString => _mapped?.ValueString ?? GetValueString();

        /// <summary>
        /// Status update text
        /// </summary>
        public string StatusText
        {
            get { return _statusText; }

            internal set
            {
                if (value == _statusText) return;

                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }

        /// <summary>
        /// The status of the data update.
        /// </summary>
        public ItemStatus Status
        {
            get
            {
                return _status;
            }

            set
            {
                if (value == _status)
                {
                    return;
                }

                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        /// <summary>
        /// The parameter id to use when communicating with the EtherCAT drive device
        /// </summary>
        public ParameterID ParameterId { get; internal set; }

        #endregion

        #region Public and Internal Methods

        /// <summary>
        /// Builds one flat list: each structured or array object is added before its child rows, so
        /// children follow their parent in display order.
        /// </summary>
        public static ObservableCollection<ObjectBase> BuildCollection(CTEtherCATDeviceInfo info)
        {
            var items = new ObservableCollection<ObjectBase>();
            foreach (var objectType in info.Dictionary.Objects)
            {
                // Objects whose type name is not in the data type table are logged and left out of
                // the list.
                var type = info.Dictionary.DataTypes.FirstOrDefault(t => t.Name == objectType.Type);
                if (type == null)
                {
                    Logger.Error("Unknown Datatype " + objectType?.Type);
                    continue;
                }

                if (IsComplexType(type))
                {
                    if (IsArrayType(type))
                    {
                        var arr = new ArrayObject(items, info.Dictionary.DataTypes, type, objectType);
                        items.Add(arr);
                        // Populate runs after the parent is added so the child rows land directly
                        // after it in the shared collection.
                        arr.Populate();
                    }
                    else
                    {
                        var complex = new ComplexObject(items, type, objectType);
                        items.Add(complex);
                        complex.Populate();
                    }
                }                
                else
                {
                    items.Add(new SimpleObject(objectType));
                }
            }

            // This needs to be second pass to allow all objects to be added to the collection
            var complexObjects = items.OfType<ComplexObject>().Where(m => m.IsPdoMapping);
            // Mapping lookups search the whole collection, so they can only run once every object
            // and child row has been added.
            foreach (var complexObject in complexObjects)
            {
                complexObject.ProcessMappings(info);
            }                            

            return items;
        }

        /// <summary>
        /// Parse the index value
        /// </summary>
        /// <param name="value">Index value from XML</param>
        /// <returns>Value as long integer</returns>
        protected static long ParseHexDecString(string value)
        {
            // Both the blank marker and null parse as index 0.
            if (value == BlankString || value == null)
            {
                return 0;
            }

            if (value.StartsWith("#x"))
            {
                // Hex forms are parsed as unsigned 32-bit values and widened to long; e.g.
                // "#x1A00" gives 6656.
                return uint.Parse(value.Replace("#x", string.Empty), System.Globalization.NumberStyles.HexNumber);
            }

            if (value.StartsWith("0x"))
            {
                return uint.Parse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber);
            }

            // Anything without a hex prefix is read as decimal and throws FormatException if it is
            // not a number.
            return long.Parse(value);
        }

        /// <summary>
        /// Builds a summary of the CoE Access flags to a string e.g. "MTP"
        /// </summary>
        /// <param name="flags">Flag type as defined in the EtherCAT xml</param>
        /// <returns>Flags as a string</returns>
        protected static string BuildFlagSummary(ObjectTypeFlags flags)
        {
            var summary = new StringBuilder();
            if (flags != null)
            {
                if (flags.Access != null)
                {
                    summary.Append(flags.Access.Value);
                }

                // The attribute is appended even when access is missing, so the summary may hold
                // the attribute alone.
                summary.Append(flags.Attribute);
            }

            return summary.ToString();
        }

        /// <summary>
        /// Set a mapping so that this object is mapped to a PDO child item
        /// e.g. actualPosition (0x6064) -> PD_Act_Position (0x1A000)
        /// </summary>
        /// <param name="mapped">The data to show upt</param>
        public virtual void SetMapping(ObjectBase mapped)
        {
            // Unhooks the previous mapping first so a remapped row stops reacting to its old
            // source.
            if (_mapped != null)
            {
                _mapped.PropertyChanged -= OnMappingPropertyChanged;
            }

            _mapped = mapped;
            
            if (_mapped != null)
            {
                _mapped.PropertyChanged += OnMappingPropertyChanged;
                // Prefixes the tab so the mapped row reads as indented under its PDO.
                Name = Tab + mapped.Name;
                Value = mapped.Value;
            }
        }

        private void OnMappingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards only value changes from the source, so this row's value and text refresh
            // with it.
            if (e.PropertyName == nameof(Value))
            {
                OnPropertyChanged(nameof(Value));
                OnPropertyChanged(nameof(ValueString));
            }
        }

        /// <summary>
        /// Set the value
        /// </summary>
        /// <param name="value">Value to set</param>
        /// <param name="refresh">
        /// Sets to true if the whole table will need to be refreshed (i.e. this items structure has changed i.e. mapping change) 
        /// False otherwise
        /// </param>
        /// <returns>
        /// True if the value is set ok, false if it maps to internal state values such as Index or SubIndex
        /// </returns>
        public virtual bool SetValue(ParameterIDAndValueAndDPs value, out bool refresh)
        {
            // PDO mapping entries write straight to the local store without raising change events,
            // since their displayed value comes from the mapped object.
            if (IsPdoMapping)
            {
                _value = (PValue)value.DecimalValue;
            }
            else
            {
                Value = (PValue)value.DecimalValue;
            }

            refresh = false;
            return true;
        }

        /// <summary>
        /// Get the properly formatted value string
        /// </summary>
        /// <returns>The value as a string</returns>
        private string GetValueString()
        {
            switch (DisplayFormat)
            {
                case DisplayFormat.ErrorAndTime:
                    // Upper 16 bits are read as a time in seconds and lower 16 bits as the code;
                    // e.g. 0x00532301 shows "0x2301 (00:01:23)".
                    uint v = Value.AsUInt;
                    ushort alarmTimestampHigh = (ushort)(v >> 16);
                    ushort alarmCodeHigh = (ushort)(v & 0xFFFF);

                    return $"0x{alarmCodeHigh:X} ({TimeSpan.FromSeconds(alarmTimestampHigh)})";

                case DisplayFormat.BinaryString:
                    string binaryString = string.Empty;
                    // Builds all 32 bits from the most significant down, then strips leading
                    // zeros; an all-zero value gives "0".
                    for (int i = 31; i >= 0; i--)
                    {
                        binaryString += ((Value.AsInt >> i) & 1) == 1 ? "1" : "0";
                    }

                    string binaryStringTrimmed = binaryString.TrimStart('0');
                    if (string.IsNullOrEmpty(binaryStringTrimmed)) binaryStringTrimmed = "0";

                    return binaryStringTrimmed;

                case DisplayFormat.HexString:
                    return $"0x{Value.AsInt:X}";

                case DisplayFormat.ModeOfOperation:
                    // Unlisted mode values fall through to the plain invariant text below.
                    switch (Value.AsInt)
                    {
                        case 0: return string.Empty;
                        case 1: return SR.EtherCATModeProfilePosition;
                        case 2: return SR.EtherCATModeVlVelocity;
                        case 6: return SR.EtherCATModeHoming;
                        case 7: return SR.EtherCATModeInterpolatedPosition;
                        case 8: return SR.EtherCATModeCyclicSyncPos;
                        case 9: return SR.EtherCATModeCyclicSyncVel;
                        case 10: return SR.EtherCATModeCyclicSyncTorque;
                    }

                    break;
            }

            return Value.ToStringInvariant();
        }

        #endregion

        #region Private and Protected Methods

        /// <summary>
        /// Check the DataType to see if it is complex e.g. has children i.e. all objects that are not basic types
        /// </summary>
        /// <param name="dataType">The type to examine</param>
        /// <returns>True if complex, false otherwise</returns>
        protected static bool IsComplexType(DataTypeType dataType)
        {
            // A type counts as complex when it has any child items; a null item list counts as
            // simple.
            return dataType.Items?.Any() == true;
        }

        /// <summary>
        /// Set the display format fo the object
        /// </summary>
        private void SetDisplayFormat()
        {
            switch (Index)
            {
                case 0x1018:
                    // Only sub-index 3 of 0x1018 uses hex; other sub-indexes keep the default
                    // decimal format.
                    if (SubIndex != 0x3) return;
                    DisplayFormat = DisplayFormat.HexString;
                    break;

                case 0x603F:
                    DisplayFormat = DisplayFormat.HexString;
                    break;

                case 0x1003: // Object0x1003_PreDefinedErrorField_Actual_Error
                    // Sub-index 0 of 0x1003 keeps decimal; only its entries hold a code and time.
                    if (SubIndex <= 0) return;
                    DisplayFormat = DisplayFormat.ErrorAndTime;
                    break;

                case 0x1001:
                case 0x6040:
                case 0x6041:
                    DisplayFormat = DisplayFormat.BinaryString;
                    break;

                case 0x6060: // Object0x6060_Modes_of_operation
                case 0x6061: // Object0x6061_Modes_of_operation_display
                    DisplayFormat = DisplayFormat.ModeOfOperation;
                    break;
            }
        }

        /// <summary>
        /// Check the DataType to see if it an array type
        /// </summary>
        /// <param name="dataType">The type to examine</param>
        /// <returns>True if array, false otherwise</returns>
        protected static bool IsArrayType(DataTypeType dataType)
        {
            if (IsComplexType(dataType))
            {
                foreach (var subItem in dataType.Items.OfType<SubItemType>())
                {
                    // An array type is recognised by a sub-item named "Elements" whose type name
                    // contains "ARR".
                    if (subItem.Type.Contains("ARR") && subItem.Name == "Elements")
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
