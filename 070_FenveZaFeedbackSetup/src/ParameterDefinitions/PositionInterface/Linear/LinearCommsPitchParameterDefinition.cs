/*
 * Describes the linear comms pitch parameter of one position interface for the basic configuration
 * model, giving its base name and caption. It creates its parameter through the linear feedback
 * path, like the other linear definitions.
 */
using FenveZa.Parameters;
using FenveZa.Common;
using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.FeedbackSetup;
using FenveZa.FeedbackSetup.Strings;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Linear
{
    internal partial class LinearCommsPitchParameterDefinition : PositionInterfaceParameterPairDefinition
    {
       

        /// <summary>
        /// The model creates this through Activator.CreateInstance with exactly these five
        /// arguments in this order, so changing the signature breaks creation at run time.
        /// </summary>
        public LinearCommsPitchParameterDefinition(IDeviceParameterAccessor parameterSource, 
            IConnectDevice parentDrive,
            int slotIndex, int interfaceNumber,
            bool isSiEncoder) : 
            base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName
        {
            get { return "LinearCommsPitch"; }
        }

        protected override string InterfaceCaption
        {
            get { return PIParameterCaptions.LinearCommsPitchCaption; }
        }

        internal override IParameter CreateParameter()
        {
            return CreateLinearFeedbackParameter();
        }

    }
}
