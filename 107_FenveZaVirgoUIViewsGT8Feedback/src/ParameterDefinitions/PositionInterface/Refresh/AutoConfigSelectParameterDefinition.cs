/*
 * Defines the AutoConfigSelect parameter of one position interface and creates it as a
 * RefreshUiFeedbackParameter rather than a linear or rotary one. It is named
 * "P{n}AutoConfigSelect", or "AutoConfigSelect" for an SI encoder.
 */
namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Refresh
{
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;

    internal class AutoConfigSelectParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        public AutoConfigSelectParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface)
            : base(viewData, positionInterface)
        {
        }

        protected override string BaseParameterName
        {
            get { return "AutoConfigSelect"; }
        }

        protected override string InterfaceCaption
        {
            // The caption comes from the auto-configuration disable string, not from a string
            // named after the parameter.
            get { return SR.AutoConfigurationDisableCaption; }
        }

        protected override EncoderType[] EncoderTypes
        {
            get
            {
                // Limited to five encoder types; the array is created anew on every read, so
                // callers get no shared instance to modify.
                return new[]
                {
                    EncoderType.ScHiper,
                    EncoderType.EnDat,
                    EncoderType.ScEnDat,
                    EncoderType.BiSs,
                    EncoderType.ScBiSs
                };
            }
        }

        internal override ICachedToolParameter CreateParameter()
        {
            return CreateRefreshUiFeedbackParameter();
        }
    }
}
