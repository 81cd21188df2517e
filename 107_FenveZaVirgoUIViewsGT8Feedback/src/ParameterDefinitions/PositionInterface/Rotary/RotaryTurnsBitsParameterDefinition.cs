/*
 * Defines the turns-bits parameter of one position interface as a rotary feedback parameter. It is
 * named "P{n}RotaryTurnsBits" from the interface number, or "TurnsBits" when the interface has an
 * SI encoder. Its caption and encoder list are handed to the created parameter.
 */
namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Rotary
{
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;

    internal class RotaryTurnsBitsParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        public RotaryTurnsBitsParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface)
            : base(viewData, positionInterface)
        {
        }

        protected override string BaseParameterName
        {
            get { return "RotaryTurnsBits"; }
        }

        protected override string SiEncoderParameterName
        {
            // The SI name replaces the whole prefixed name, so an SI encoder on interface 2 still
            // reads "TurnsBits", not "P2TurnsBits".
            get { return "TurnsBits"; }
        }

        protected override string InterfaceCaption
        {
            get { return SR.RotaryTurnBitsCaption; }
        }

        protected override EncoderType[] EncoderTypes
        {
            get
            {
                // Seventeen encoder types, the widest list among these definitions, including
                // EncoderType.CommOnly and absolute types such as EnDat, BiSs and Ssi.
                return new[]
                {
                    EncoderType.Ab,
                    EncoderType.AbServo,
                    EncoderType.BiSs,
                    EncoderType.EnDat,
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
                    EncoderType.Ssi,
                    EncoderType.CommOnly,
                    EncoderType.ScBiSs
                };
            }
        }

        /// <summary>
        /// Delegates to the base class's rotary creator, which picks between lookup by name and
        /// lookup by slot menu.
        /// </summary>
        internal override ICachedToolParameter CreateParameter()
        {
            return CreateRotaryFeedbackParameter();
        }
    }
}
