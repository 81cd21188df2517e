/*
 * Describes the reference destination entry of the position interface as a standard parameter
 * pair. It gives the base class its literal name, localized caption and simple factory choice.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class ReferenceDestinationParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Forwards both arguments to the base constructor without storing them.
        /// </summary>
        public ReferenceDestinationParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "ReferenceDestination"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.ReferenceDestinationCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            // Returns null rather than a list; the inherited pair definition decides what a null
            // encoder list means.
            get { return null; }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // Simple factory, like the other Standard definitions.
            return CreateSimpleFeedbackParameter();
        }
    }
}
