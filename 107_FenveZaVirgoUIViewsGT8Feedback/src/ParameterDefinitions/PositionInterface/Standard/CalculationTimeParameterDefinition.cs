/*
 * Describes the calculation time entry of the position interface as a standard parameter pair. It
 * hands the base class its literal name, localized caption, encoder list and simple factory
 * choice.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class CalculationTimeParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        public CalculationTimeParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "CalculationTime"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.CalculationTimeCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            // Limited to BiSs and EnDat, so ScEnDat and ScBiSs are not included; each read
            // allocates a new array.
            get { return new EncoderType[] { EncoderType.BiSs, EncoderType.EnDat }; }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // Uses the simple factory, like the other Standard definitions.
            return CreateSimpleFeedbackParameter();
        }
    }
}
