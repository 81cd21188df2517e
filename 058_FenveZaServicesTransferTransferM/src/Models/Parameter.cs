using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using FenveZa.Common.Weak;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Services.Transfer.TransferManager.Strings;

namespace FenveZa.Services.Transfer.TransferManager.Models
{
    /// <summary>
    /// This is a simple inmemory parameter for the xml reader
    /// </summary>
    internal class Parameter : IParameter
    {
        /// <summary>
        /// Supporting list with information about properties
        /// </summary>
        private List<IProperty> _propertyList;

        /// <summary>
        /// The event manager to use with weak event handling.
        /// </summary>
        private readonly WeakEventManager WeakEventManager = new WeakEventManager();

        /// <summary>
        /// The _pvalue.
        /// </summary>
        private PValue _pvalue = new PValue(0);

        #region public Constructors
        /// <summary>
        /// Default contructor value will be 0
        /// </summary>
        public Parameter()
        {
            // A parameter made with any constructor starts as a writeable integer whose value is
            // zero, because every other constructor chains to this one.
            Type = ParameterType.Numeric;
            Writeable = true;
        }

        /// <summary>
        /// Constructor with Menu and parameternumber
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="param"></param>
        public Parameter(int menu, int param)
            : this()
        {
            // Only the menu and parameter number are set here; the name and caption stay null, so
            // ToString falls back to the unknown caption text.
            MenuNumber = menu;
            Number = param;
        }

        /// <summary>
        /// Constructor with name only
        /// </summary>
        /// <param name="objectname"></param>
        public Parameter(string objectname)
            : this()
        {
            // Menu and parameter numbers stay zero when a parameter is built from a name only.
            Name = objectname;
        }

        /// <summary>
        /// The to string.
        /// </summary>
        /// <returns>The <see cref="string"/>.</returns>
        public override string ToString()
        {
            // A null or empty caption gives the localised unknown caption, so ToString never
            // returns null or an empty string.
            if (string.IsNullOrEmpty(Caption))
            {
                return SR.UnknownCaption;
            }

            return Caption;
        }

        /// <summary>
        /// Occurs when the parameter changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Handlers are held through the weak event manager, so a subscriber that is no
                // longer referenced elsewhere can be collected without first unsubscribing.
                this.WeakEventManager.AddEventHandler(value, "PropertyChanged");
            }

            remove
            {
                this.WeakEventManager.RemoveEventHandler(value, "PropertyChanged");
            }
        }

        /// <summary>
        /// The RaisePropertyChanged.
        /// </summary>
        /// <param name="propertyName">The propertyName<see cref="string"/>.</param>
        private void RaisePropertyChanged([CallerMemberName] string propertyName = "") => this.WeakEventManager.HandleEvent("PropertyChanged", new object[] { this, new PropertyChangedEventArgs(propertyName) });

        #endregion

        #region public Properties - ParameterDescriptionAttribute

        #region independent from ParameterFile

        /// <summary>
        /// Name of image to show in a diagram like the drive press.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1819:PropertiesShouldNotReturnArrays",
            Justification = "This is standard for the Serializer.")]
        public string Image { get; set; }

        /// <summary>
        /// Free-form metadata text; nothing in this class reads or checks it.
        /// </summary>
        public string MetaData
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the MenuNumber.
        /// </summary>
        public int MenuNumber { get; set; }

        /// <summary>
        /// Gets or sets the ParamNumber.
        /// </summary>
        public int ParamNumber { get; set; }

        /// <summary>
        /// The private setter is never called in this class, so this is always false here.
        /// </summary>
        public bool IsParameterPointer { get; private set; }

        /// <summary>
        /// Gets or sets the Keypad.
        /// </summary>
        public string Keypad { get; set; }

        /// <summary>
        /// Gets or sets the Caption.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Gets the Cloneable.
        /// </summary>
        public bool Cloneable { get; private set; }

        /// <summary>
        /// Gets the Count.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Gets the Default.
        /// </summary>
        public PValue Default { get; private set; }

        /// <summary>
        /// Gets the Dependencies.
        /// </summary>
        [XmlIgnore]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This is standard for the Serializer.")]
        public IEnumerable<IParameterReference> Dependencies { get; private set; }

        /// <summary>
        /// Gets the Destination.
        /// </summary>
        public bool Destination { get; private set; }

        /// <summary>
        /// Gets the DisplayFormat.
        /// </summary>
        public int DisplayFormat { get; private set; }

        /// <summary>
        /// Gets the Filtered.
        /// </summary>
        public bool Filtered { get; private set; }

        /// <summary>
        /// Gets the Mask.
        /// </summary>
        public int Mask { get; set; }

        /// <summary>
        /// Gets the NoDownload.
        /// </summary>
        public bool NoDownload { get; private set; }

        /// <summary>
        /// Gets the Groups.
        /// </summary>
        [XmlIgnore]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This is standard for the Serializer.")]
        public IEnumerable<FenveZa.Common.Devices.IGroup> Groups { get; private set; }

        /// <summary>
        /// Gets the Help.
        /// </summary>
        public string Help { get; private set; }

        /// <summary>
        /// Gets the Identifier.
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Gets the Maximum.
        /// </summary>
        public PValue Maximum { get; private set; }

        /// <summary>
        /// Gets or sets the Minimum.
        /// </summary>
        public PValue Minimum { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Mnemonic.
        /// </summary>
        public bool Mnemonic { get; set; }

        /// <summary>
        /// Gets the MnemonicCaption.
        /// </summary>
        public string MnemonicCaption { get; set; }

        /// <summary>
        /// The mnemonic lists and help texts are never assigned in this class, so they stay null;
        /// the list properties are also left out of XML serialisation.
        /// </summary>
        [XmlIgnore]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This is standard for the Serializer.")]
        public IEnumerable<IEnum> MnemonicCaptionList { get; private set; }

        public string MnemonicHelp { get; private set; }

        [XmlIgnore]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This is standard for the Serializer.")]
        public IEnumerable<IEnum> MnemonicHelpList { get; private set; }

        public string MnemonicToolTip { get; private set; }

        [XmlIgnore]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This is standard for the Serializer.")]
        public IEnumerable<IEnum> MnemonicToolTipList { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Monitored.
        /// </summary>
        public bool Monitored { get; set; }

        /// <summary>
        /// The GetValue.
        /// </summary>
        /// <returns>The <see cref="PValue"/>.</returns>
        public PValue GetValue() => this.Value;

        /// <summary>
        /// The SetValue.
        /// </summary>
        /// <param name="value">The value<see cref="PValue"/>.</param>
        /// <returns>The <see cref="ValueStatus"/>.</returns>
        public ValueStatus SetValue(PValue value)
        {
            // The value is stored as given and Correct is returned without checking it against
            // Minimum, Maximum or Type.
            this.Value = value;

            // as always in TransferManager the stuff is set and the parameter is loaded, and whether it is correct or not is not checked
            return ValueStatus.Correct;
        }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Gets the NoDefault.
        /// </summary>
        public bool NoDefault { get; private set; }

        /// <summary>
        /// Gets or sets the Number.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Gets the Precision.
        /// </summary>
        public int Precision { get; private set; }

        /// <summary>
        /// Gets or sets the Time.
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// Gets or sets the Status.
        /// </summary>
        public ValueStatus Status { get; set; }

        /// <summary>
        /// The Property.
        /// </summary>
        /// <param name="name">The name<see cref="string"/>.</param>
        /// <returns>The <see cref="IProperty"/>.</returns>
        public IProperty Property(string name) => null;

        /// <summary>
        /// The property list is built on first read and then cached, so later reads return the same
        /// list.
        /// </summary>
        [XmlIgnore]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This is standard for the Serializer.")]
        public IEnumerable<IProperty> Properties
        {
            get
            {
                if (this._propertyList == null)
                {
                    this._propertyList = new List<IProperty>();
                    // Every public property found by reflection becomes an overridable string
                    // entry, whatever its real type.
                    foreach (System.Reflection.PropertyInfo prop in GetType().GetProperties())
                    {
                        this._propertyList.Add(new InternalProperty(prop.Name, true, PropertyType.String));
                    }
                }

                return this._propertyList;
            }
        }

        /// <summary>
        /// Gets the Protected.
        /// </summary>
        public bool Protected { get; private set; }

        /// <summary>
        /// Gets the PseudoReadOnly.
        /// </summary>
        public bool PseudoReadOnly { get; private set; }

        /// <summary>
        /// Gets the RatingDepedent.
        /// </summary>
        public bool RatingDepedent { get; private set; }

        /// <summary>
        /// Gets the Readable.
        /// </summary>
        public bool Readable { get; private set; }

        /// <summary>
        /// Gets the Relationships.
        /// </summary>
        [XmlIgnore]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This is standard for the Serializer.")]
        public IEnumerable<IParameterReference> Relationships { get; private set; }

        /// <summary>
        /// Gets or sets the RequestedUpdateRate.
        /// </summary>
        public int RequestedUpdateRate { get; set; }

        /// <summary>
        /// Gets the ToolTip.
        /// </summary>
        public string ToolTip { get; private set; }

        /// <summary>
        /// Gets the Type.
        /// </summary>
        public ParameterType Type { get; private set; }

        /// <summary>
        /// Gets the UnitId.
        /// </summary>
        public int UnitId { get; private set; }

        /// <summary>
        /// Gets the UnitSymbol.
        /// </summary>
        public string UnitSymbol { get; private set; }

        /// <summary>
        /// Gets the UnitToolTip.
        /// </summary>
        public string UnitToolTip { get; private set; }

        /// <summary>
        /// Gets the UpdateRate.
        /// </summary>
        public string UpdateRate { get; private set; }

        /// <summary>
        /// Gets or sets the UserNotes.
        /// </summary>
        public string UserNotes { get; set; }

        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        public PValue Value
        {
            // Reads are not guarded by a lock, and Value holds whatever was last assigned,
            // including null.
            get
            {
                return this._pvalue;
            }

            // Each assignment raises PropertyChanged for Value, even when the new value equals the
            // old one.
            set
            {
                this._pvalue = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        ///  Gets or sets the array of PValues for array parameters. 
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This is standard for the Serializer.")]
        public PValue[] Values { get; set; }

        /// <summary>
        /// Gets the VariableRange.
        /// </summary>
        public bool VariableRange { get; private set; }

        /// <summary>
        /// Gets the Visible.
        /// </summary>
        public bool Visible { get; private set; }

        /// <summary>
        /// Gets the Writeable.
        /// </summary>
        public bool Writeable { get; private set; }

        /// <summary>
        /// Monitoring is not supported on this in-memory parameter; calling it always throws.
        /// </summary>
        public void SetMonitoring(object user, bool onMonitoring) => throw new NotSupportedException();

        /// <summary>
        /// Gets or sets a value indicating whether ModifiedByUser.
        /// </summary>
        public bool ModifiedByUser { get; set; }

        /// <summary>
        /// Gets the ParentMenu.
        /// </summary>
        [XmlIgnore]
        public IMenu ParentMenu { get => null; }

        /// <summary>
        /// Gets the Default.
        /// </summary>
        PValue IParameter.Default => throw new NotSupportedException();

        /// <summary>
        /// Gets or sets the owner
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        public object Owner { get; set; }

        /// <summary>
        /// Signed and Size are plain stored values with no effect on how Value is held.
        /// </summary>
        public bool Signed { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        public int Size { get; set; }
        #endregion
        #endregion

        /// <summary>
        /// Defines the <see cref="InternalProperty" />.
        /// </summary>
        internal class InternalProperty : IProperty
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="InternalProperty"/> class.
            /// </summary>
            /// <param name="name">The name<see cref="string"/>.</param>
            /// <param name="overrideable">The overrideable<see cref="bool"/>.</param>
            /// <param name="type">The type<see cref="PropertyType"/>.</param>
            internal InternalProperty(string name, bool overrideable, PropertyType type)
            {
                // The overridable flag is stored as given; Overridden always stays false because
                // nothing sets it.
                this.Name = name;
                this.Overridable = overrideable;
                this.Type = type;
            }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            public string Name { get; private set; }

            public bool Overridable { get; private set; }

            public bool Overridden { get; private set; }

            /// <summary>
            /// Resetting a property is not supported and always throws.
            /// </summary>
            public void Reset() => throw new NotSupportedException();

            public PropertyType Type { get; private set; }

            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
