/*
 * Presents one underlying tool parameter under a new name as a read-only parameter with a 0 to 1
 * range, so a control bound to it sees true or false instead of the raw integer. The constructor
 * stores the source, the alias name and an int-to-bool transform, then subscribes to the source's
 * two events. Value changes are re-raised with the transformed value, and property changes are
 * passed on with the alias as sender. Value and GetValue apply the same transform to the source's
 * current integer on each call. Number, Identifier and MenuNumber come from the source, while
 * Name, Keypad and Caption return the alias name.
 */
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Config
{
    /// <summary>
    /// Used primarily to provide an aliased interface to an underlying
    /// parameter that doesn't necessarily behave the way the current
    /// tools are expecting it to. Instead of controls stick it and worrying
    /// about processing updates they can just stick it to the alias and
    /// have it do the processing for them.
    /// </summary>
    internal class ParameterAlias : IToolParameter
    {
        #region Accessors
        /// <summary>
        /// Returned by Name, Keypad and Caption in place of the source parameter's own name.
        /// </summary>
        private string _aliasName;
        /// <summary>
        /// The wrapped parameter: number, identifier, menu number and both value reads come from
        /// it, and the constructor attaches the alias to its events.
        /// </summary>
        private IToolParameter _parameterReference;
        /// <summary>
        /// Called on every value read and every forwarded change, and its result is never cached,
        /// so the alias always reflects the source's latest integer.
        /// </summary>
        private Func<int, bool> _funcIntToBoolTransform;
        #endregion

        #region Constructor
        public ParameterAlias(IToolParameter parameterReference, string aliasName, Func<int,bool> IntToBoolTransform)
        {
            _parameterReference = parameterReference;
            _aliasName = aliasName;
            _funcIntToBoolTransform = IntToBoolTransform;

            // The fields are assigned before the handlers are attached, so any event that arrives
            // after attachment finds the transform and name already set. A null parameterReference
            // fails here with NullReferenceException.
            _parameterReference.ParameterValueChanged += _parameterReference_ParameterValueChanged;
            _parameterReference.PropertyChanged += _parameterReference_PropertyChanged;
        }

        /// <summary>
        /// Passes the source's property notifications on with the same event args, so listeners on
        /// the alias receive the source's property names unchanged, but with the alias as sender.
        /// The delegate is copied to a local first, so an unsubscribe between the null check and
        /// the call cannot leave a null to invoke.
        /// </summary>
        void _parameterReference_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var p = this.PropertyChanged;

            if(p != null)
            {
                p(this, e);
            }
        }

        /// <summary>
        /// Builds new event args whose value is a PValue made from the transformed integer. For
        /// example, with the HardwareEnable transform, a new SequencerFlags value of 5 gives 5
        /// &amp; 0x0001 = 1, so listeners get true. The transform runs only when the alias has at
        /// least one subscriber.
        /// </summary>
        void _parameterReference_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            var handler = ParameterValueChanged;
            if(handler != null)
            {
                ParameterValueChangedEventArgs eNew = new ParameterValueChangedEventArgs(new PValue(_funcIntToBoolTransform(e.NewValue.AsInt)));
                handler(this, eNew);
            }
        }
        #endregion

        #region IToolParameter Interface
        /// <summary>
        /// Name is the alias's own, but Number, Identifier and MenuNumber are the source's. Aliases
        /// over the same source, such as ZeroSpeed, DriveHealthy and DriveActive on
        /// DriveStatusFlags, therefore share number and identifier and differ only by name.
        /// </summary>
        public string Name
        {
            get { return _aliasName; }
        }

        public int Number
        {
            get { return _parameterReference.Number; }
        }

        public string Identifier
        {
            get { return _parameterReference.Identifier; }
        }

        public int MenuNumber
        {
            get { return _parameterReference.MenuNumber; }
        }

        /// <summary>
        /// Same as Number, so it is the source parameter's number.
        /// </summary>
        public int ParamNumber
        {
            get
            {
                return this.Number;
            }
        }

        public bool IsParameterPointer
        {
            get
            {
                return false;
            }
        }

        public string Keypad
        {
            get { return this._aliasName; }
            set { throw new NotImplementedException(); }
        }

        public string Caption
        {
            get
            {
                return _aliasName;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public string ToolTip
        {
            get { return ""; }
        }

        public string Help
        {
            get { return ""; }
        }

        /// <summary>
        /// Minimum 0, Maximum 1 and Default 0 give the alias the range of its boolean output rather
        /// than the source's own limits.
        /// </summary>
        public FenveZa.Parameters.Values.PValue Minimum
        {
            get { return (FenveZa.Parameters.Values.PValue)0m; }
        }

        public FenveZa.Parameters.Values.PValue Maximum
        {
            get { return (FenveZa.Parameters.Values.PValue)1m; }
        }

        public FenveZa.Parameters.Values.PValue Default
        {
            get { return (FenveZa.Parameters.Values.PValue)0m; }
        }

        /// <summary>
        /// Reads the source's current Value as an integer and transforms it on each call. Nothing
        /// is stored, so two reads can differ if the source changed between them.
        /// </summary>
        public FenveZa.Parameters.Values.PValue Value
        {
            get
            {
                return new FenveZa.Parameters.Values.PValue(this._funcIntToBoolTransform(this._parameterReference.Value.AsInt));
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public FenveZa.Parameters.Values.PValue[] Values
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Reports the clock at the moment of the read, not a time taken from the source.
        /// </summary>
        public DateTime Time
        {
            get { return DateTime.Now; }
        }

        /// <summary>
        /// Writeable false together with Readable true marks the alias as display-only for any tool
        /// that checks these flags.
        /// </summary>
        public bool Writeable
        {
            get { return false; }
        }

        public bool Readable
        {
            get { return true; }
        }

        public bool Protected
        {
            get { return false; }
        }

        public bool Visible
        {
            get { return true; }
        }

        public bool Cloneable
        {
            get { return false; }
        }

        public bool RatingDepedent
        {
            get { return false; }
        }

        public bool NoDefault
        {
            get { return true; }
        }

        public bool VariableRange
        {
            get { return false; }
        }

        public bool Mnemonic
        {
            get { return false; }
        }

        public bool Destination
        {
            get { return false; }
        }

        public bool NoDownload
        {
            get { return false; }
        }

        public bool Filtered
        {
            get { return false; }
        }

        public bool PseudoReadOnly
        {
            get { return false; }
        }

        public int DisplayFormat
        {
            get { return 0; }
        }

        public int Precision
        {
            get { return 0; }
        }

        /// <summary>
        /// Count and Size are both 1: the alias stands for a single value, whatever the source's
        /// own count.
        /// </summary>
        public int Count
        {
            get { return 1; }
        }

        /// <summary>
        /// A freshly constructed default ParameterType on every read; nothing of the source's type
        /// is carried over.
        /// </summary>
        public FenveZa.Parameters.ParameterType Type
        {
            get { return new ParameterType(); }
        }

        public string UpdateRate
        {
            get { return ""; }
        }

        public int RequestedUpdateRate
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        
        public event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;

        public int UnitId
        {
            get { return 0; }
        }

        public string UnitSymbol
        {
            get { return ""; }
        }

        public string UnitToolTip
        {
            get { return ""; }
        }

        public string MnemonicCaption
        {
            get { return ""; }
        }

        public string MnemonicToolTip
        {
            get { return ""; }
        }

        public string MnemonicHelp
        {
            get { return ""; }
        }

        public IEnumerable<FenveZa.Parameters.IEnum> MnemonicCaptionList
        {
            get { throw new NotImplementedException(); }
        }

        public IEnumerable<FenveZa.Parameters.IEnum> MnemonicToolTipList
        {
            get { throw new NotImplementedException(); }
        }

        public IEnumerable<FenveZa.Parameters.IEnum> MnemonicHelpList
        {
            get { throw new NotImplementedException(); }
        }

        public IEnumerable<FenveZa.Common.Devices.IGroup> Groups
        {
            get { throw new NotImplementedException(); }
        }

        public IEnumerable<IParameterReference> Relationships
        {
            get { throw new NotImplementedException(); }
        }

        public string Image
        {
            get { throw new NotImplementedException(); }
        }

        public string MetaData
        {
            get { throw new NotImplementedException(); }
        }

        public bool ModifiedByUser
        {
            get { return false; }
            set { throw new NotImplementedException(); }
        }

        public FenveZa.Menus.IMenu ParentMenu
        {
            get { throw new NotImplementedException(); }
        }

        public object Owner
        {
            get { throw new NotImplementedException(); }
        }

        public int Size
        {
            get { return 1; }
        }

        public bool Signed
        {
            get { return false; }
        }

        public int Mask
        {
            get { return 0; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IEnumerable<FenveZa.Properties.IProperty> Properties
        {
            get { throw new NotImplementedException(); }
        }

        public object ExtendedToolTip
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Applies the same transform as Value, but reads through the source's GetValue() rather
        /// than its Value property. Any difference the source makes between those two paths carries
        /// over to the alias.
        /// </summary>
        public PValue GetValue()
        {
            return new PValue(this._funcIntToBoolTransform(this._parameterReference.GetValue().AsInt));
        }

        public FenveZa.Properties.IProperty Property(string name)
        {
            throw new NotImplementedException();
        }

        public void SetMonitoring(object user, bool monitoringOn)
        {
            throw new NotImplementedException();
        }

        public ValueStatus SetValue(PValue value)
        {
            throw new NotImplementedException();
        }

        public UiValidStatus CheckParameterState(object checkObject)
        {
            throw new NotImplementedException();
        }

        public void RaiseParameterValueChanged()
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
