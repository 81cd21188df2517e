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
    internal class SsiIncrementalParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SsiIncrementalParameterDefinition"/> class.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        /// <param name="positionInterface">The Position Interface.</param>
        public SsiIncrementalParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface)
            : base(viewData, positionInterface)
        {
        }

        /// <summary>
        /// Gets the name of the base parameter.
        /// </summary>
        /// <value>The name of the base parameter.</value>
        protected override string BaseParameterName
        {
            // The base class builds the stored parameter name from this string, so changing it
            // points the editors at a different drive parameter.
            get
            {
                // Only the plain Ssi encoder uses this setting. Scssi is a separate enum member
                // and is not listed in EncoderTypes.
                return "SsiIncremental";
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
                // The caption comes from the localised SR resources, while the parameter name
                // above stays a fixed, non-localised key.
                return SR.SSIIncrementalModeCaption;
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
                // A new array is built on every call, so a caller that changes the returned array
                // does not affect later calls or other definitions.
                return new []
                {
                    EncoderType.Ssi
                };
            }
        }

        /// <summary>
        /// Creates the parameter which will be used to store the value of the editors.
        /// </summary>
        /// <returns>A cached tool parameter.</returns>
        internal override ICachedToolParameter CreateParameter()
        {
            // This uses the same simple feedback parameter as the other Standard definitions. It
            // holds one editable value and has no special conversion.
            return CreateSimpleFeedbackParameter();
        }
    }
}
