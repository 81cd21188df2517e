/*
 * Describes the linear line pitch parameter of one position interface for the basic configuration
 * model. It gives the base name and caption, and builds the parameter through the linear feedback
 * path.
 */
using FenveZa.Parameters;
using FenveZa.Common;
using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.FeedbackSetup;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Linear
{
    internal partial class LinearLinePitchParameterDefinition : PositionInterfaceParameterPairDefinition
    {
       

        /// <summary>
        /// Signature must stay in step with the Activator.CreateInstance call in
        /// EncoderConfigurationModelBase, which passes source, drive, slot, interface and the
        /// encoder flag.
        /// </summary>
        public LinearLinePitchParameterDefinition(IDeviceParameterAccessor parameterSource, 
            IConnectDevice parentDrive,
            int slotIndex, int interfaceNumber,
            bool isSiEncoder) : 
            base(parameterSource, parentDrive, slotIndex, interfaceNumber,isSiEncoder) { }

        protected override string BaseParameterName
        {
            get { return "LinearLinePitch"; }
        }

        protected override string InterfaceCaption
        {
            get { return PIParameterCaptions.LinearLinePitchCaption; }
        }

        internal override IParameter CreateParameter()
        {
            return CreateLinearFeedbackParameter();
        }
    }
}
