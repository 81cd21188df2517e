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
    /// Parameter definition for Supply Voltage editors.
    /// </summary>
    /// <seealso cref="FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base.PositionInterfaceParameterPairDefinition" />
    internal class SupplyVoltageParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SupplyVoltageParameterDefinition"/> class.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        /// <param name="positionInterface">The Position Interface.</param>
        public SupplyVoltageParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface)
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
                // This is the fixed parameter key the base class works from. It must not be
                // localised, because SR.SupplyVoltageCaption is the text shown to the user.
                return "SupplyVoltage";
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
                return SR.SupplyVoltageCaption;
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
                // This lists every EncoderType member except None (-1), so supply voltage is
                // editable for any fitted encoder. A new encoder kind added to the enum is not
                // covered until it is added here too.
                return new []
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
                    EncoderType.Resolver,
                    EncoderType.CommOnly,
                    EncoderType.ScBiSs
                };
            }
        }

        /// <summary>
        /// Creates the parameter which will be used to store the value of the editors.
        /// </summary>
        /// <returns>A cached tool parameter.</returns>
        internal override ICachedToolParameter CreateParameter()
        {
            // Storage is the plain simple feedback parameter. The encoder filter above decides
            // visibility, not the parameter itself.
            return CreateSimpleFeedbackParameter();
        }
    }
}
