/*
 * Builds the advanced settings page of one encoder slot interface. When the parameter source
 * changes, the base class calls UpdateParametersFromParameterSource, which rebuilds Parameters
 * from six definitions and then applies the current encoder type and linear flag to them. Each
 * property holds the created parameter, or null when there is no source or the device hides that
 * parameter.
 */
using FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Standard;
using FenveZa.Parameters;

namespace FenveZa.FeedbackSetup.Models
{
    public class EncoderAdvancedConfigurationModel : EncoderConfigurationModelBase
    {
        public IParameter AdditionalPowerUpDelayParameter { get; private set; }

        public IParameter FeedbackFilterParameter { get; private set; }

        public IParameter NormalisationTurnsParameter { get; private set; }

        public IParameter FeedbackReverseParameter { get; private set; }

        public IParameter CalculationTimeParameter { get; private set; }

        public IParameter AdditionalConfigurationParameter { get; private set; }

        public EncoderAdvancedConfigurationModel(int slotNumber, int slotInterfaceNumber, bool isSiEncoder)
            : base(slotNumber, slotInterfaceNumber, isSiEncoder)
        { }

        /// <summary>
        /// Like the other models this clears Parameters first, so every source change
        /// replaces the previous set of entries.
        /// </summary>
        protected override void UpdateParametersFromParameterSource()
        {
            Parameters.Clear();

            // Add order sets the order of Parameters; each call also reads the device value and
            // subscribes to Value changes before adding.
            AdditionalPowerUpDelayParameter = AddParameterFromDefinition<AdditionalPowerUpDelayParameterDefinition>();

            FeedbackFilterParameter = AddParameterFromDefinition<FeedbackFilterParameterDefinition>();

            NormalisationTurnsParameter = AddParameterFromDefinition<NormalisationTurnsParameterDefinition>();

            FeedbackReverseParameter = AddParameterFromDefinition<FeedbackReverseParameterDefinition>();

            CalculationTimeParameter = AddParameterFromDefinition<CalculationTimeParameterDefinition>();

            AdditionalConfigurationParameter = AddParameterFromDefinition<AdditionalConfigurationParameterDefinition>();

            // Must come after all additions because it only walks Parameters; it sets each
            // parameter's valid state and rolls back cached edits on any simple feedback parameter
            // that is now not valid.
            UpdateParameterValidStatesForCurrentConfiguration();
        }
    }
}
