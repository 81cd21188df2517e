using System.Windows;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    /// <summary>
    /// Parameter definition for position interfaces for Standard encoders.
    /// </summary>
    /// <seealso cref="FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base.PositionInterfaceParameterPairDefinition" />
    internal class TerminationSelectParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TerminationSelectParameterDefinition"/> class.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        /// <param name="positionInterface">The Position Interface.</param>
        public TerminationSelectParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface)
            : base(viewData, positionInterface)
        {
        }

        /// <summary>
        /// Gets the name of the base parameter.
        /// </summary>
        /// <value>The name of the base parameter.</value>
        protected override string BaseParameterName
        {
            get
            {
                // This is the fixed parameter key the base class works from. Renaming it breaks
                // the link to the drive parameter, so leave it unlocalised.
                return "TerminationSelect";
            }
        }

        /// <summary>
        /// Gets the caption to display above the editors.
        /// </summary>
        /// <value>The interface caption.</value>
        protected override string InterfaceCaption
        {
            get
            {
                // Only the caption is localised. The key above stays constant.
                return SR.TerminationSelectCaption;
            }
        }

        /// <summary>
        /// Gets the encoder types which are compatible with this parameter.
        /// </summary>
        /// <value>The encoder types.</value>
        protected override EncoderType[] EncoderTypes
        {
            get 
            {
                // These are exactly the six members with values 0 to 5: the AB, FD and FR encoders
                // and their Servo variants. SinCos, the serial-protocol types and Resolver do not
                // offer termination selection.
                return new []
                {
                    EncoderType.Ab,
                    EncoderType.AbServo,
                    EncoderType.Fd,
                    EncoderType.FdServo,
                    EncoderType.Fr,
                    EncoderType.FrServo
                };
            }
        }

        /// <summary>
        /// Creates the parameter which will be used to store the value of the editors.
        /// </summary>
        /// <returns>A cached tool parameter.</returns>
        internal override ICachedToolParameter CreateParameter()
        {
            // This is the same simple cached parameter as the other Standard definitions, so the
            // editors read and write one value.
            return CreateSimpleFeedbackParameter();
        }
    }
}
