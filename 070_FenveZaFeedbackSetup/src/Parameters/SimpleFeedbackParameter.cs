using System.Linq;
using FenveZa.FeedbackSetup.Strings;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;

namespace FenveZa.FeedbackSetup.Parameters
{
    /// <summary>
    /// A position interface parameter ready for the UI: valid only while the encoder selected on its
    /// interface is one of the encoder types it applies to.
    /// </summary>
    public class SimpleFeedbackParameter : ParameterViewModelBase, IParameter
    {
        /// <summary>
        /// Encoder types this parameter applies to; null means any encoder.
        /// </summary>
        private readonly EncoderType[] _encoderTypes;

        private string _unitSymbol;

        public SimpleFeedbackParameter(IParameter parameter, string interfaceCaption, EncoderType[] encoderTypes = null)
            : base(parameter, null)
        {
            InterfaceCaption = interfaceCaption;
            _encoderTypes = encoderTypes;
        }

        public string InterfaceCaption { get; }

        /// <summary>
        /// The drive's unit unless a definition sets its own (resolver poles).
        /// </summary>
        public new string UnitSymbol { get => _unitSymbol ?? base.UnitSymbol; set => _unitSymbol = value; }

        string IParameter.UnitSymbol => UnitSymbol;

        /// <summary>
        /// Null while no encoder is known for the interface; the parameter is then valid.
        /// </summary>
        internal EncoderType? SelectedEncoderOnPositionInterface { get; set; }

        public override string LogicErrorText { get; protected set; }

        public override UiValidStatus CheckParameterState(object checkObject)
        {
            // A missing parameter and an encoder the parameter does not apply to are the two states
            // LinearOrRotaryFeedbackParameter keeps; the factory still lists the latter.
            if (GetParameter() == null)
                ParameterValidState = UiValidStatus.MaxValueTooLow;
            else if (SelectedEncoderOnPositionInterface == null || _encoderTypes == null)
                ParameterValidState = UiValidStatus.Valid;
            else
                ParameterValidState = _encoderTypes.Contains(SelectedEncoderOnPositionInterface.Value)
                                          ? UiValidStatus.Valid
                                          : UiValidStatus.MinValueTooHigh;
            RaisePropertyChanged(nameof(ParameterValidState));
            return ParameterValidState;
        }
    }

    /// <summary>
    /// Linear wrapper: valid only while the position interface is set for linear feedback.
    /// </summary>
    public class LinearFeedbackParameter : LinearOrRotaryFeedbackParameter
    {
        public LinearFeedbackParameter(IParameter parameter, string interfaceCaption, EncoderType[] encoderTypes) : base(parameter, interfaceCaption, encoderTypes) { }
        public override bool IsLinearFeedback => true;
        internal override string LogicErrorTextWhenNotValid => SR.LinFeedbackParameterSelectedText;
    }
}
