/*
 * Defines the rotary lines-per-revolution parameter of one position interface as a rotary feedback
 * parameter. Its name follows the interface, so interface 1 gives "P1RotaryLinesPerRev". An SI
 * encoder uses the separate unprefixed name "LinesPerRev".
 */
namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Rotary
{
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;

    internal class RotaryLinesPerRevParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        public RotaryLinesPerRevParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface)
            : base(viewData, positionInterface)
        {
        }

        protected override string BaseParameterName
        {
            get { return "RotaryLinesPerRev"; }
        }

        /// <summary>
        /// Replaces the SI encoder name, which would otherwise be the base name; the P{n} prefix is
        /// never applied to it.
        /// </summary>
        protected override string SiEncoderParameterName
        {
            get { return "LinesPerRev"; }
        }

        protected override string InterfaceCaption
        {
            get { return SR.RotaryLinesPerRevolutionCaption; }
        }

        protected override EncoderType[] EncoderTypes
        {
            get
            {
                // Thirteen encoder types: the same set as the linear line pitch definition, except
                // for EncoderType.Resolver.
                return new[]
                {
                    EncoderType.Ab,
                    EncoderType.AbServo,
                    EncoderType.Fd,
                    EncoderType.FdServo,
                    EncoderType.Fr,
                    EncoderType.FrServo,
                    EncoderType.ScEnDat,
                    EncoderType.ScHiper,
                    EncoderType.Scsc,
                    EncoderType.ScServo,
                    EncoderType.Scssi,
                    EncoderType.SinCos,
                    EncoderType.ScBiSs
                };
            }
        }

        /// <summary>
        /// Null when the parameter is found neither by name on the host nor in the menus of the
        /// interface's slot.
        /// </summary>
        internal override ICachedToolParameter CreateParameter()
        {
            return CreateRotaryFeedbackParameter();
        }
    }
}
