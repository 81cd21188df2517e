/*
 * Wraps a device parameter for the feedback view, with an optional caption and an optional set of
 * supported encoder types. The constructors chain from the plainest form, so the four-argument
 * forms also set the caption. CheckParameterState grades the parameter against the encoder
 * selected on the position interface and stores the grade in ParameterValidState. It then
 * refreshes all properties and returns that grade.
 */
using System.Linq;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters
{
    public class SimpleFeedbackParameter : CachedToolParameter
    {
        /// <summary>
        /// Null when built without encoder types; any selected encoder is then accepted.
        /// </summary>
        private readonly EncoderType[] _encoderTypes;

        internal SimpleFeedbackParameter(string parameterName, IParameters data)
            : base(parameterName, data)
        {
        }

        internal SimpleFeedbackParameter(ParameterNumber parameterNumber, IParameters data)
            : base(parameterNumber.Menu, parameterNumber.Parameter, data)
        {
        }

        internal SimpleFeedbackParameter(string parameterName, IParameters data, string interfaceCaption)
            : this(parameterName, data)
        {
            InterfaceCaption = interfaceCaption;
        }

        internal SimpleFeedbackParameter(ParameterNumber parameterNumber, IParameters data, string interfaceCaption)
            : this(parameterNumber, data)
        {
            InterfaceCaption = interfaceCaption;
        }

        internal SimpleFeedbackParameter(string parameterName, IParameters data, string interfaceCaption, EncoderType[] encoderTypes)
            : this(parameterName, data, interfaceCaption)
        {
            _encoderTypes = encoderTypes;
        }

        internal SimpleFeedbackParameter(ParameterNumber parameterNumber, IParameters data, string interfaceCaption, EncoderType[] encoderTypes)
            : this(parameterNumber, data, interfaceCaption)
        {
            _encoderTypes = encoderTypes;
        }

        public string InterfaceCaption { get; private set; }

        /// <summary>
        /// Null means no encoder is selected, and the parameter is then graded Valid without
        /// consulting the encoder types.
        /// </summary>
        internal EncoderType? SelectedEncoderOnPositionInterface { get; set; }

        public override UiValidStatus CheckParameterState(object checkObject)
        {
            // The view-model check comes first and the parameter lookup second. A missing
            // parameter is therefore graded ParameterFailed only when checked against a
            // FeedbackViewModel.
            if (!(checkObject is FeedbackViewModel))
            {
                ParameterValidState = UiValidStatus.Invalid;
            }
            else if (GetParameter() == null)
            {
                ParameterValidState = UiValidStatus.ParameterFailed;
            }
            else if (SelectedEncoderOnPositionInterface == null)
            {
                ParameterValidState = UiValidStatus.Valid;
            }
            else
            {
                if (_encoderTypes != null)
                {
                    // A selected encoder that appears in the array gives Valid, and one that does
                    // not gives ParameterMigrationFailed. ParameterFactory still accepts
                    // ParameterMigrationFailed when adding parameters.
                    ParameterValidState = _encoderTypes.Contains(SelectedEncoderOnPositionInterface.Value)
                                              ? UiValidStatus.Valid
                                              : UiValidStatus.ParameterMigrationFailed;
                }
                else
                {
                    ParameterValidState = UiValidStatus.Valid;
                }
            }

            RefreshAllProperties();
            return ParameterValidState;
        }
    }
}
