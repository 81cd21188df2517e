/*
 * Describes the linear comms-and-line-pitch units parameter of one position interface, which the
 * basic configuration model exposes as LinearCommsAndLinePitchUnitsParameter. It supplies a base
 * name and caption, and builds its parameter through the linear feedback path.
 */
using FenveZa.Parameters;
using FenveZa.Common;
using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Linear
{
    internal partial class LinearCommsAndLinePitchParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// This argument list must match the one EncoderConfigurationModelBase passes to
        /// Activator.CreateInstance, or creation fails at run time.
        /// </summary>
        public LinearCommsAndLinePitchParameterDefinition(IDeviceParameterAccessor parameterSource, 
            IConnectDevice parentDrive,
            int slotIndex, int interfaceNumber,
            bool isSiEncoder) : 
            base(parameterSource, parentDrive, slotIndex, interfaceNumber,isSiEncoder) { }

        protected override string BaseParameterName
        {
            get { return "LinearCommsAndLinePitchUnits"; }
        }

        protected override string InterfaceCaption
        {
            get { return PIParameterCaptions.LinearCommsAndLinePitchUnitsCaption; }
        }

        internal override IParameter CreateParameter()
        {
            return CreateLinearFeedbackParameter();
        }

    }
}
