using System;
using FenveZa.Connect.Extensions;
using FenveZa.DeviceSelectionControls.Extensions;
using FenveZa.Mechanical.Feedback;
using FenveZa.FeedbackSetup.Parameters;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.Base
{
    /// <summary>
    /// Intermediate class to create position interface parameters that are numbered on a per-comms basis.
    /// </summary>
    internal abstract class PositionInterfaceParameterPairDefinition : ParameterPairDefinition
    {
        /// <summary>
        /// Base for per-interface definitions: the parameter name depends on the interface number,
        /// or on the SI encoder flag.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// If using a comms interface (standard/extended) this is the interface number (0-3). If using SI it's the slot number.
        /// </summary>
        internal override int SlotNumber { get; }
        /// <summary>
        /// Gets the interface/slot number. For slot interfaces, this should be mapped to the correct slot by the device.
        /// </summary>
        private int InterfaceNumber { get; }
        /// <summary>
        /// if its an SI Encoder then the parameter doesn't have an interface number prefix.
        /// </summary>
        private bool IsSiEncoder { get; }

        /// <summary>
        /// Kept for subclasses; nothing in this class reads it.
        /// </summary>
        private readonly IConnectDevice _connectDevice; 

        /// <summary>
        /// Construct a definition of a parameter on a position feedback interface. Will call the correct OnPosition Interface constructor
        /// If the EncoderType is Si.
        /// </summary>
        /// <param name="parameterSource">An IParameterAccessor to obtain IParameters from</param>
        /// <param name="parentDrive">The parent drive</param>
        /// <param name="slotNumber">The Si Encoder slot being setup</param>
        /// <param name="interfaceNumber">The Position Interface (Slot or Comms) being setup</param>
        /// <param name="isSiEncoder">True if the slot contains an SI encoder</param>
        protected PositionInterfaceParameterPairDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive, int slotNumber, int interfaceNumber, bool isSiEncoder) : 
            base(parameterSource)
        {
            _connectDevice = parentDrive;
            SlotNumber = slotNumber;
            InterfaceNumber = interfaceNumber;
            IsSiEncoder = isSiEncoder;
        }

        /// <summary>
        /// Gets the caption for the environment's <see cref="PositionFeedbackInterfaceCollection"/> the parameter will be presented in
        /// </summary>
        protected abstract string InterfaceCaption { get; }
        /// <summary>
        /// Gets the encoder types this parameter applies to
        /// </summary>
        protected abstract EncoderType[] EncoderTypes { get; }
        
        /// <summary>
        /// Gets the name of the parameter to obtain
        /// </summary>
        /// <remarks>P12xxx where all PositionInterface parameters are numbered on a per-comms basis, with the parameter's slot overridden</remarks>
        internal override string ParameterName
        {
            //construct parameter name
            get
            {
                // SI encoder parameters carry no interface number prefix.
                if (IsSiEncoder)
                    return SiEncoderParameterName;
                // For example, interface 2 with base name "CommsBits" gives "P2CommsBits".
                return string.Format("P{0}{1}", InterfaceNumber, BaseParameterName);
            }
        }

        /// <summary>
        /// Gets the name of the parameter to obtain (override if SI parameters are different from the comms ports's)
        /// </summary>
        /// <remarks>Si parameters are not part of the P1XXX group, so simply return the base parameter name</remarks>
        protected virtual string SiEncoderParameterName => BaseParameterName;

        #region General Parameter creation methods
        /// <summary>
        /// Creates a simple feedback parameter using the Base Parameter name, any provided UI captions, and the feedback types need for this parameter.
        /// </summary>
        protected IParameter CreateSimpleFeedbackParameter()
            => CreateFeedbackParameter<SimpleFeedbackParameter>();

        /// <summary>
        /// Creates a linear feedback parameter using the Base Parameter name, any provided UI captions, and the feedback types need for this parameter.
        /// </summary>
        protected IParameter CreateLinearFeedbackParameter()
            => CreateFeedbackParameter<LinearFeedbackParameter>();

        /// <summary>
        /// Creates a rotary feedback parameter using the Base Parameter name, any provided UI captions, and the feedback types need for this parameter.
        /// </summary>
        protected IParameter CreateRotaryFeedbackParameter()
            => CreateFeedbackParameter<RotaryFeedbackParameter>();
        #endregion

        /// <summary>
        /// Creates an instance of a FeedbackParameter over a simple IParameter
        /// </summary>
        /// <typeparam name="T">The type of FeedbackParameter to create (one of SimpleFeedbackParameter, LinearFeedbackParameter, or RotaryFeedbackParameter)</typeparam>
        private IParameter CreateFeedbackParameter<T>() where T : SimpleFeedbackParameter
        {
            // The slot number is passed even for non-SI parameters; a missing parameter gives
            // null, which callers treat as not available.
            var parameter = ParameterSource.Parameter(ParameterName, SlotNumber);

            if (parameter == null)
                return null;

            // T must have a public constructor taking (IParameter, string, EncoderType[]);
            // otherwise Activator throws at run time, not at compile time.
            return (T)Activator.CreateInstance(typeof(T),
                new object[] { parameter, InterfaceCaption, EncoderTypes });
        }
    }
}
