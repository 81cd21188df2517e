/*
 * Field keys for analogue thermistor setup: analogue input 3 mode at 0 and its thermistor type at
 * 1.
 */
namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
{
#pragma warning disable SA1600 // Elements should be documented
    public enum AnalogueThermistorSetupField
    {
        AnalogueInput3Mode,
        AnalogueInput3ThermistorType,
    }
#pragma warning restore SA1600 // Elements should be documented
}
