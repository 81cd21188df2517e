/*
 * Describes the normalisation turns entry of the position interface as a standard parameter pair.
 * Its literal name, localized caption and simple factory choice are passed to the base class.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class NormalisationTurnsParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Both arguments are forwarded to the base constructor unchanged.
        /// </summary>
        public NormalisationTurnsParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "NormalisationTurns"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.NormalisationTurnsCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            // Returns null rather than an encoder list; its meaning is settled by
            // PositionInterfaceParameterPairDefinition.
            get { return null; }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // Uses the simple factory, like the rest of the Standard folder.
            return CreateSimpleFeedbackParameter();
        }
    }
}
