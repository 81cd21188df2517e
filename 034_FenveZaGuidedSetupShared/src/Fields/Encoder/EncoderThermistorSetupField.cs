/*
 * Field keys for the P1 thermistor type and its fault detect setting.
 */
namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
{
    public enum EncoderThermistorSetupField
    {
        P1ThermistorType,
        P1ThermistorFaultDetect,
    }
}
