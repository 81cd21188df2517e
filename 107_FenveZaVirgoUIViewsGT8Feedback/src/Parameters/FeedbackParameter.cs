using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Enums;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using System;
using System.Linq;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters
{
    /// <summary>Extends CachedToolParameter to take into account the Position Interface hardware</summary>
    public class FeedbackParameter : CachedToolParameter
    {
        /// <summary>
        /// Null when built by a constructor that takes no position interface; the state check then
        /// falls through to the always-valid branch.
        /// </summary>
        protected readonly PositionInterfaceViewModel PositionInterface;
        /// <summary>
        /// Null means no encoder restriction, so the selected encoder is never checked.
        /// </summary>
        private readonly EncoderType[] _encoderTypes;
        /// <summary>
        /// Set only by RestrictToInterfaceOne; it hides nothing until the next state check runs.
        /// </summary>
        private bool _interfaceOneOnly = false;

        /// <param name="menu">Parameter menu number</param>
        /// <param name="parameter">Parameter number</param>
        /// <param name="data">VirgoActivity property V_DriveParameters</param>
        [Obsolete("Use other constructor containing 'string parameterName'.")]
        public FeedbackParameter(int menu, int parameter, IParameters data)
            : base(menu, parameter, data)
        {
            // Every constructor chain reaches this line or the one in the name-based constructor,
            // so value changes always raise DoubleValue.
            ParameterValueChanged += OnParameterValueChanged;
        }

        /// <param name="menu">Parameter menu number</param>
        /// <param name="parameter">Parameter number</param>
        /// <param name="data">VirgoActivity property V_DriveParameters</param>
        /// <param name="positionInterface">ViewModel for controlling the Position Interface hardware</param>
        [Obsolete("Use other constructor containing 'string parameterName'.")]
        public FeedbackParameter(int menu, int parameter, IParameters data, PositionInterfaceViewModel positionInterface)
            : this(menu, parameter, data)
        {
            PositionInterface = positionInterface;
        }

        /// <param name="menu">Parameter menu number</param>
        /// <param name="parameter">Parameter number</param>
        /// <param name="data">VirgoActivity property V_DriveParameters</param>
        /// <param name="encoderTypes">Sets which encoder types the parameter is valid for</param>
        /// <param name="positionInterface">ViewModel for controlling the Position Interface hardware</param>
        [Obsolete("Use other constructor containing 'string parameterName'.")]
        public FeedbackParameter(int menu, int parameter, IParameters data, EncoderType[] encoderTypes, PositionInterfaceViewModel positionInterface)
            : this(menu, parameter, data)
        {
            _encoderTypes = encoderTypes;
            PositionInterface = positionInterface;
        }

        /// <param name="parameterName">Parameter full name (eg GS.DDSName)</param>
        /// <param name="data">V_DriveParameters</param>
        public FeedbackParameter(string parameterName, IParameters data)
            : base(parameterName, data)
        {
            ParameterValueChanged += OnParameterValueChanged;
        }

        /// <param name="parameterName">Parameter full name (eg GS.DDSName)</param>
        /// <param name="data">V_DriveParameters</param>
        /// <param name="positionInterface">ViewModel for controlling the Position Interface hardware</param>
        public FeedbackParameter(string parameterName, IParameters data, PositionInterfaceViewModel positionInterface)
            : this(parameterName, data)
        {
            PositionInterface = positionInterface;
        }

        /// <param name="parameterName">Parameter full name (eg GS.DDSName)</param>
        /// <param name="data">V_DriveParameters</param>
        /// <param name="encoderTypes">Sets which encoder types the parameter is valid for</param>
        /// <param name="positionInterface">ViewModel for controlling the Position Interface hardware</param>
        public FeedbackParameter(string parameterName, IParameters data, EncoderType[] encoderTypes, PositionInterfaceViewModel positionInterface)
            : this(parameterName, data)
        {
            _encoderTypes = encoderTypes;
            PositionInterface = positionInterface;
        }

        /// <summary>
        /// Wraps Value as a double so the view can bind to it; the PropertyChanged for this name
        /// comes from the value-changed handler.
        /// </summary>
        public double DoubleValue
        {
            get { return Value.AsDouble; }
            // Reuses the parameter's own Precision, so writes are stored at the parameter's
            // precision.
            set { Value = new PValue(value, Precision); }
        }

        public string InterfaceCaption { get; set; }

        /// <summary>
        /// Anything other than a FeedbackViewModel hides the parameter. When an interface is set
        /// but there are no encoder types and no interface-one restriction, the previous state
        /// stays as it was.
        /// </summary>
        public override UiValidStatus CheckParameterState(object checkObject)
        {
            var feedbackViewModel = checkObject as FeedbackViewModel;

            if (feedbackViewModel == null)
            {
                ParameterValidState = UiValidStatus.Hidden;
            }
            else if (GetParameter() == null)
            {
                ParameterValidState = UiValidStatus.Invalid;
            }
            else if (PositionInterface != null)
            {
                // An empty array matches no encoder, so the parameter is always InvalidValue.
                if (_encoderTypes != null)
                {
                    ParameterValidState = _encoderTypes.Contains(PositionInterface.SelectedEncoder) ? UiValidStatus.Valid : UiValidStatus.InvalidValue;
                }
                // Checked after the encoder test so that on DriveP2 it overrides a Valid result
                // from that test.
                if (PositionInterface.InterfaceId == PositionInterfaceIdentifier.DriveP2 && _interfaceOneOnly)
                {
                    ParameterValidState = UiValidStatus.InvalidValue;
                }
            }
            else
            {
                // GS function/parameter so just assume it's ok
                ParameterValidState = UiValidStatus.Valid;
            }

            // Raised on every check so the bound view picks up the new state even when it has not
            // changed.
            RefreshAllProperties();
            return ParameterValidState;
        }

        /// <summary>
        /// Sets the state directly; the next CheckParameterState overwrites it.
        /// </summary>
        internal void InvalidateParameter()
        {
            ParameterValidState = UiValidStatus.Invalid;
        }

        internal void RestrictToInterfaceOne()
        {
            _interfaceOneOnly = true;
        }

        /// <summary>
        /// Raised for every value change, whatever the cause.
        /// </summary>
        private void OnParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            RaisePropertyChanged("DoubleValue");
        }
    }
}
