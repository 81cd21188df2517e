/*
 * View-model row comparing a safety parameter's local value with a value read back from the
 * device. DownloadedValue is read live from the parameter and raises no change notification of its
 * own, UploadedValue is set from outside and notifies on every set, and State notifies only when
 * it actually changes. Upload passes the parameter's menu and parameter numbers together with its
 * current local value to the safety communication channel.
 */
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Parameters;
using FenveZa.Parameters.ParameterNames;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Communications;


namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Compare
{
    public class ParameterCompare : ViewModelBase
    {
        /// <summary>
        /// The ISafetyParameter is kept as an IParameter; every row starts in the Unknown state.
        /// </summary>
        internal ParameterCompare(ISafetyParameter parameter)
        {
            State = CompareState.Unknown;

            Parameter = parameter;
        }

        public IParameter Parameter { get; private set; }

        private CompareState _state;
        public CompareState State
        {
            get { return _state; }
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
                // Gives an empty string when there is no unit symbol, otherwise the symbol in
                // parentheses with a leading space, such as " (rpm)".
                return Parameter.UnitSymbol.Length > 0 ? $" ({Parameter.UnitSymbol})" : "";
            }
        }

        public PValue DownloadedValue
        {
            get
            {
                return Parameter.Value;
            }
        }

        private PValue _uploadedValue;
        public PValue UploadedValue
        {
            get { return _uploadedValue; }
            set 
            { 
                _uploadedValue = value;
                RaisePropertyChanged(() => UploadedValue);
            }
        } 

        public int MenuNumber { get => Parameter.MenuNumber; }
        public int ParamNumber { get => Parameter.ParamNumber; }

        internal void Upload(ISafeComms comms)
        {
            // Sends the current local value with the request; what comes back is not written into
            // UploadedValue here.
            comms.RequestValue(MenuNumber, ParamNumber, DownloadedValue);
        }

    }
}
