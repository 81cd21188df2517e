/*
 * Defines the LinearLinePitch parameter of one position interface as a linear feedback parameter.
 * The base class names it "P{n}LinearLinePitch" from the interface number, or just
 * "LinearLinePitch" when the interface has an SI encoder. Its caption and encoder list are handed
 * to the created parameter.
 */
namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Linear
{
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;

    internal class LinearLinePitchParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        public LinearLinePitchParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface)
            : base(viewData, positionInterface)
        {
        }

        protected override string BaseParameterName
        {
            get { return "LinearLinePitch"; }
        }

        protected override string InterfaceCaption
        {
            get { return SR.LinearLinePitchCaption; }
        }

        /// <summary>
        /// Fourteen encoder types; unlike the rotary lines-per-rev definition, this list also
        /// includes EncoderType.Resolver.
        /// </summary>
        protected override EncoderType[] EncoderTypes
        {
            get
            {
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
                    EncoderType.ScBiSs,
                    EncoderType.Resolver
                };
            }
        }

        /// <summary>
        /// On slot 0, the parameter found by name is kept only if its parent menu is also on slot
        /// 0. Otherwise the slot's menus are searched and a numbered parameter is built, or null is
        /// returned if none matches.
        /// </summary>
        internal override ICachedToolParameter CreateParameter()
        {
            return CreateLinearFeedbackParameter();
        }
    }
}
