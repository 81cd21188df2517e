/*
 * Defines the LinearCommsPitch parameter of one position interface and creates it as a linear
 * feedback parameter. The base class forms the name, so interface 2 gives "P2LinearCommsPitch". An
 * SI encoder uses the bare base name, because SiEncoderParameterName is not overridden here.
 */
namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Linear
{
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;

    internal class LinearCommsPitchParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        public LinearCommsPitchParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface)
            : base(viewData, positionInterface)
        {
        }

        protected override string BaseParameterName
        {
            get { return "LinearCommsPitch"; }
        }

        protected override string InterfaceCaption
        {
            get { return SR.LinearCommsPitchCaption; }
        }

        /// <summary>
        /// A new array is built on each read, and these seven encoder types are passed to the
        /// created parameter together with the caption.
        /// </summary>
        protected override EncoderType[] EncoderTypes
        {
            get
            {
                return new[]
                {
                    EncoderType.ScHiper,
                    EncoderType.EnDat,
                    EncoderType.ScEnDat,
                    EncoderType.Scssi,
                    EncoderType.BiSs,
                    EncoderType.Ssi,
                    EncoderType.ScBiSs
                };
            }
        }

        /// <summary>
        /// Returns null when the parameter is found neither by name among the host's parameters nor
        /// in the menus of the interface's slot.
        /// </summary>
        internal override ICachedToolParameter CreateParameter()
        {
            return CreateLinearFeedbackParameter();
        }
    }
}
