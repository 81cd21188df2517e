/*
 * Wraps one safety parameter so a view can set its current value beside a value assigned through
 * UploadedValue, with menu and parameter numbers and unit text for binding. Upload passes the menu
 * number, the parameter number and the current parameter value to the comms object.
 */
using System.Linq.Expressions;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Communications;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Compare
{
    public class ParameterCompare : ViewModelBase
    {
        private CompareState _state;
        private PValue _uploadedValue;

        internal ParameterCompare(ISafetyParameter parameter)
        {   
            // The state is set before Parameter is assigned, and the setter raises a notification
            // only when the value differs from the field's current value.
            State = Compare.CompareState.Unknown;
            Parameter = parameter;
        }

        public IParameter Parameter { get; private set; }

        public CompareState State
        {
            get
            {
                return _state;
            }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    RaisePropertyChanged(() => State);
                }
            }
        }

        public string Unit
        {
            get
            {
                // Returns the unit in brackets with a leading space, e.g. " (V)" for symbol "V",
                // or an empty string when the symbol has no characters.
                return Parameter.UnitSymbol.Length > 0 ? string.Format(" ({0})", Parameter.UnitSymbol) : "";
            }
        }

        public PValue DownloadedValue
        {
            get
            {
                return Parameter.Value;
            }
        }

        public PValue UploadedValue
        {
            get
            {
                return _uploadedValue;
            }
            set
            {
                // A notification is raised on every assignment, even when the same value is
                // assigned again.
                _uploadedValue = value;
                RaisePropertyChanged(() => UploadedValue);
            }
        }

        public int MenuNumber
        {
            get
            {
                return Parameter.MenuNumber;
            }
        }

        public int ParamNumber
        {
            get
            {
                return Parameter.ParamNumber;
            }
        }

        internal void Upload(ISafeComms comms)
        {
            comms.RequestValue(MenuNumber, ParamNumber, DownloadedValue);
        }
    }
}
