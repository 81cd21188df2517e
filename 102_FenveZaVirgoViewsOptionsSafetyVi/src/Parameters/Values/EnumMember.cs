/*
 * View-model for one choice of an enumerated safety parameter, used like a radio button. All
 * members of one parameter share a GroupName built from the parameter's name, a member is selected
 * when the parameter's value equals its Value, and selecting it writes that value to the
 * parameter. Deselecting does nothing, because picking another member replaces the value. The
 * three constructors all end in the one that stores parameter, value and caption; they differ only
 * in where the tooltip comes from, and it stays null if none is given.
 */
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Parameters.Values;
using NLog;
using System.Linq;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    public class EnumMember : ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly ISafetyParameter _parameter;

        private readonly string _groupName;
        private readonly long _value;
        private readonly string _caption;
        private readonly string _toolTip;

        internal EnumMember(ISafetyParameter parameter, FenveZa.Parameters.IEnum mnemonic)
            : this(parameter, mnemonic.Value, mnemonic.Name)
        {
            // The tooltip is the name of the MnemonicToolTipList entry with the same value, used
            // only when it is non-empty.
            FenveZa.Parameters.IEnum mtt = parameter.MnemonicToolTipList.FirstOrDefault(t => t.Value == mnemonic.Value);
            if (mtt != null && !string.IsNullOrEmpty(mtt.Name))
            {
                _toolTip = mtt.Name;
            }
        }

        internal EnumMember(ISafetyParameter parameter, long value, string caption, string toolTip)
            : this(parameter, value, caption)
        {
            _toolTip = toolTip;
        }

        internal EnumMember(ISafetyParameter parameter, long value, string caption)
        {
            Logger.Trace("Creating enum member {0}={1} for parameter {2} ({3})", value, caption, parameter.Identifier, parameter.Name);

            _parameter = parameter;
            // A parameter named "Mode" gives "Group_Mode", shared by all of its members.
            _groupName = "Group_" + parameter.Name;
            _value = value;
            _caption = caption;
        }

        public string GroupName
        {
            get
            {
                return _groupName;
            }
        }

        public long Value
        {
            get
            {
                return _value;
            }
        }

        public string Caption
        {
            get
            {
                return _caption;
            }
        }

        public string ToolTip
        {
            get
            {
                return _toolTip;
            }
        }

        public bool IsSelected
        {
            // Selected only on an exact match of the long values.
            get { return _parameter.Value.AsLong == Value; }
            set
            {
                // A false value is ignored; the selection moves only when another member is set.
                if (value)
                {
                    _parameter.Value = new PValue(Value);
                }
            }
        }

        /// <summary>
        /// The setter does not notify, so the owner calls this on its members after the parameter's
        /// value changes.
        /// </summary>
        internal void RaiseIsSelectedChanged()
        {
            RaisePropertyChanged(() => IsSelected);
        }
    }
}
