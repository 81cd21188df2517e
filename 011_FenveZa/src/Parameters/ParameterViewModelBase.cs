/*
 * Implements IParameter by forwarding every member to one wrapped parameter, so a view model can
 * stand wherever a parameter is expected. Construction picks the wrapped parameter from an
 * IParameters source, by menu and number or by name, and takes the source as the device only when
 * it is one. A null source gives no parameter and no device. Derived classes supply the validity
 * check and the error text, may override the virtual display members, and raise PropertyChanged
 * through RaisePropertyChanged. Only Exists, BaseParameter and GetParameter tolerate a missing
 * parameter; every forwarding member dereferences it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Base for parameter view models: every IParameter member is passed to the wrapped parameter;
    /// derived classes override what they display differently and say how the parameter is checked.
    /// </summary>
    public abstract class ParameterViewModelBase : IParameter
    {
        /// <summary>
        /// Never reassigned after construction; it may be null, which Exists reports.
        /// </summary>
        protected readonly IParameter _baseParameter;
        /// <summary>
        /// Null when the source is null or is not an IDevice; this class never reads it, so its use
        /// is left to derived classes.
        /// </summary>
        protected readonly IDevice _device;

        protected ParameterViewModelBase(IParameter parameter, IDevice device)
        {
            _baseParameter = parameter;
            _device = device;
        }

        /// <summary>Wraps parameter menu.parameter of the source; the device is the source when it is one.</summary>
        protected ParameterViewModelBase(int menu, int parameter, IParameters source)
            : this(source?.Parameter(menu, parameter), source as IDevice)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The wrapped parameter, or null when the source has none (GT8 ramps, 104).</summary>
        protected IParameter GetParameter() => _baseParameter;

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so a derived property setter can
        /// call this with no argument. Nothing is raised when no handler is attached.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>True when a parameter is wrapped.</summary>
        public bool Exists => _baseParameter != null;

        /// <summary>
        /// Only this class and derived classes can set it; it holds the default UiValidStatus value
        /// until a derived class assigns one.
        /// </summary>
        public UiValidStatus ParameterValidState { get; protected set; }

        /// <summary>
        /// Each derived class decides what checkObject means; the parameterless overload passes
        /// null.
        /// </summary>
        public abstract UiValidStatus CheckParameterState(object checkObject);

        /// <summary>
        /// Abstract with a protected setter, so each derived class stores its own text and decides
        /// when to change it.
        /// </summary>
        public abstract string LogicErrorText { get; protected set; }

        /// <summary>Checks the parameter against its current state (no check object).</summary>
        public UiValidStatus CheckParameterState() => CheckParameterState(null);

        /// <summary>The wrapped parameter.</summary>
        public IParameter BaseParameter => _baseParameter;

        /// <summary>
        /// From here on each member reads or writes the wrapped parameter directly, so a view model
        /// with no parameter throws NullReferenceException on use; check Exists first.
        /// </summary>
        public IEnumerable<IProperty> Properties => _baseParameter.Properties;
        public IProperty Property(string name) => _baseParameter.Property(name);
        public string Name => _baseParameter.Name;
        public int Number => _baseParameter.Number;
        public string Identifier => _baseParameter.Identifier;
        public int MenuNumber => _baseParameter.MenuNumber;
        [Obsolete("Use Number property")]
        public int ParamNumber => _baseParameter.Number;
        public bool IsParameterPointer => _baseParameter.IsParameterPointer;
        /// <summary>
        /// Setters forward too, so a write changes the wrapped parameter itself; no value is held
        /// here.
        /// </summary>
        public string Keypad { get => _baseParameter.Keypad; set => _baseParameter.Keypad = value; }
        /// <summary>
        /// Virtual members are the ones a derived view model may show differently; the non-virtual
        /// ones always reflect the wrapped parameter.
        /// </summary>
        public virtual string Caption { get => _baseParameter.Caption; set => _baseParameter.Caption = value; }
        public virtual string ToolTip => _baseParameter.ToolTip;
        public string Help => _baseParameter.Help;
        public PValue Minimum => _baseParameter.Minimum;
        public PValue Maximum => _baseParameter.Maximum;
        public PValue Default => _baseParameter.Default;
        public PValue GetValue() => _baseParameter.GetValue();
        /// <summary>
        /// GetValue and SetValue always go to the wrapped parameter, so a derived override of Value
        /// does not change what they read or write.
        /// </summary>
        public ValueStatus SetValue(PValue value) => _baseParameter.SetValue(value);
        public virtual PValue Value { get => _baseParameter.Value; set => _baseParameter.Value = value; }
        public PValue[] Values { get => _baseParameter.Values; set => _baseParameter.Values = value; }
        public DateTime Time => _baseParameter.Time;
        public bool Writeable => _baseParameter.Writeable;
        public bool Readable => _baseParameter.Readable;
        public bool Protected => _baseParameter.Protected;
        public bool Visible => _baseParameter.Visible;
        public bool Cloneable => _baseParameter.Cloneable;
        public bool RatingDepedent => _baseParameter.RatingDepedent;
        public bool NoDefault => _baseParameter.NoDefault;
        public bool VariableRange => _baseParameter.VariableRange;
        public virtual bool Mnemonic => _baseParameter.Mnemonic;
        public bool Destination => _baseParameter.Destination;
        public bool NoDownload => _baseParameter.NoDownload;
        public bool Filtered => _baseParameter.Filtered;
        public bool PseudoReadOnly => _baseParameter.PseudoReadOnly;
        public int DisplayFormat => _baseParameter.DisplayFormat;
        public int Precision => _baseParameter.Precision;
        public int Count => _baseParameter.Count;
        public virtual ParameterType Type => _baseParameter.Type;
        public string UpdateRate => _baseParameter.UpdateRate;
        public int RequestedUpdateRate { get => _baseParameter.RequestedUpdateRate; set => _baseParameter.RequestedUpdateRate = value; }
        public int UnitId => _baseParameter.UnitId;
        public virtual string UnitSymbol => _baseParameter.UnitSymbol;
        public string UnitToolTip => _baseParameter.UnitToolTip;
        public virtual string MnemonicCaption => _baseParameter.MnemonicCaption;
        public virtual string MnemonicToolTip => _baseParameter.MnemonicToolTip;
        public virtual string MnemonicHelp => _baseParameter.MnemonicHelp;
        public virtual IEnumerable<IEnum> MnemonicCaptionList => _baseParameter.MnemonicCaptionList;
        public IEnumerable<IEnum> MnemonicToolTipList => _baseParameter.MnemonicToolTipList;
        public IEnumerable<IEnum> MnemonicHelpList => _baseParameter.MnemonicHelpList;
        /// <summary>
        /// The monitoring request is registered on the wrapped parameter under the given user
        /// object.
        /// </summary>
        public void SetMonitoring(object user, bool monitoringOn) => _baseParameter.SetMonitoring(user, monitoringOn);
        public IEnumerable<IGroup> Groups => _baseParameter.Groups;
        [Obsolete]
        public IEnumerable<IParameterReference> Relationships => _baseParameter.Relationships;
        public string Image => _baseParameter.Image;
        public string MetaData => _baseParameter.MetaData;
        /// <summary>
        /// Virtual with a forwarding setter, so an override decides whether a user-edit flag
        /// reaches the wrapped parameter.
        /// </summary>
        public virtual bool ModifiedByUser { get => _baseParameter.ModifiedByUser; set => _baseParameter.ModifiedByUser = value; }
        public IMenu ParentMenu => _baseParameter.ParentMenu;
        public object Owner => _baseParameter.Owner;
        public int Size => _baseParameter.Size;
        public bool Signed => _baseParameter.Signed;
        public int Mask => _baseParameter.Mask;

        /// <summary>Wraps the source's parameter of that name; the device is the source when it is one (063's destination conflicts, the safety views' parameters).</summary>
        protected ParameterViewModelBase(string name, IParameters source)
            : this(source?.Parameter(name), source as IDevice)
        {
        }
    }
}
