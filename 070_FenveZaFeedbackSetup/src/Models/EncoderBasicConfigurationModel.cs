/*
 * Builds the basic settings page of one encoder slot interface from twelve definitions covering
 * supply, auto configuration, rotary, linear, comms, termination and resolver settings. The base
 * class rebuilds the list whenever the parameter source changes. Any property stays null when
 * there is no source or the device hides that parameter, so callers must null-check it. After the
 * rebuild, the current encoder type and linear flag are pushed into the new parameters to set
 * their valid state.
 */
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Linear;
using FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Refresh;
using FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Rotary;
using FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Standard;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.FeedbackSetup.Models
{
    public class EncoderBasicConfigurationModel : EncoderConfigurationModelBase
    {
        public IParameter SupplyVoltageParameter { get; private set; }

        public IParameter AutoConfigSelectParameter { get; private set; }

        public IParameter RotaryTurnsBitsParameter { get; private set; }

        public IParameter RotaryLinesPerRevParameter { get; private set; }

        public IParameter LinearCommsPitchParameter { get; private set; }

        public IParameter LinearLinePitchParameter { get; private set; }

        public IParameter LinearCommsAndLinePitchUnitsParameter { get; private set; }

        public IParameter CommsBitsParameter { get; private set; }

        public IParameter CommsBaudRateParameter { get; private set; }

        public IParameter TerminationSelectParameter { get; private set; }

        public IParameter ResolverPolesParameter { get; private set; }

        public IParameter ResolverExcitationParameter { get; private set; }

        public EncoderBasicConfigurationModel(int slotNumber, int slotInterfaceNumber, bool isSiEncoder)
            : base(slotNumber, slotInterfaceNumber, isSiEncoder)
        { }

        protected override void UpdateParametersFromParameterSource()
        {
            // Clearing first means a new source never leaves parameters from the old one in the
            // list.
            Parameters.Clear();

            SupplyVoltageParameter = AddParameterFromDefinition<SupplyVoltageParameterDefinition>();

            AutoConfigSelectParameter = AddParameterFromDefinition<AutoConfigSelectParameterDefinition>();

            // Rotary, linear and resolver parameters are all added whatever the encoder is; which
            // of them are valid is decided by the state update at the end.
            RotaryTurnsBitsParameter = AddParameterFromDefinition<RotaryTurnsBitsParameterDefinition>();

            RotaryLinesPerRevParameter = AddParameterFromDefinition<RotaryLinesPerRevParameterDefinition>();

            LinearCommsPitchParameter = AddParameterFromDefinition<LinearCommsPitchParameterDefinition>();

            LinearLinePitchParameter = AddParameterFromDefinition<LinearLinePitchParameterDefinition>();

            // Names differ here: the definition class is
            // LinearCommsAndLinePitchParameterDefinition, but its BaseParameterName is
            // LinearCommsAndLinePitchUnits, which matches this property.
            LinearCommsAndLinePitchUnitsParameter = AddParameterFromDefinition<LinearCommsAndLinePitchParameterDefinition>();

            CommsBitsParameter = AddParameterFromDefinition<CommsBitsParameterDefinition>();

            CommsBaudRateParameter = AddParameterFromDefinition<CommsBaudRateParameterDefinition>();

            TerminationSelectParameter = AddParameterFromDefinition<TerminationSelectParameterDefinition>();

            ResolverPolesParameter = AddParameterFromDefinition<ResolverPolesParameterDefinition>();

            ResolverExcitationParameter = AddParameterFromDefinition<ResolverExcitationParameterDefinition>();

            // Runs last so every added parameter receives the current EncoderType and IsLinear
            // before CheckParameterState; cached changes on parameters that end up not valid are
            // then undone.
            UpdateParameterValidStatesForCurrentConfiguration();
        }
    }
}
