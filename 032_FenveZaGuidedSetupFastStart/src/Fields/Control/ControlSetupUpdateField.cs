/*
 * Enumerations naming the control setup parameters the guided setup works with: reference
 * configuration, speed reference sources, the parameters updated during control setup, run/stop
 * configuration and jog reference. The members serve as lookup keys, for example
 * ReferenceConfiguration in the cached parameter repository.
 */
namespace FenveZa.GuidedSetup.FastStart.Fields.Control
{
    /// <summary>
    /// Speed Reference Configuration
    /// </summary>
    public enum ReferenceConfigurationField
    {
        /// <summary>
        /// Key whose parameter value decides SpeedSetupCoordinator's speed limit applicability.
        /// </summary>
        ReferenceConfiguration
    }

    /// <summary>
    /// Fields for all Speed Reference Parameteres
    /// </summary>
    public enum SpeedReferenceSourceField
    {
        PresetReference1,
        PresetReference2,
        PresetReference3,
        PresetReference4,

        DigitalReference,

        AnalogInput1,
        AnalogInput2,

        FrequencyReference,

        Pid1Output
    }

    /// <summary>
    /// Fields for all update control setup parameteres
    /// </summary>
    public enum ControlSetupUpdateField
    {
        DigitalReferencePowerUp,
        
        ReferenceSelector,
        Reference1Select,
        Reference2Select,
        Reference3Select,
        Reference4Select,

        Pid1ReferenceSource,
        Pid1FeedbackSource,
        Pid1FeedForwardSource,
        Pid1EnableSource,
        
        AnalogInput1Mode,
        AnalogInput2Mode,
        
        Dio01Mode,
        Di05Mode,
        
        Di01Destination,
        Di05Destination
    }

    public enum RunStopConfigurationField
    {
        EnableRunConfiguration
    }

    public enum JogReferenceField
    {
        JogReference
    }
}
