/*
 * Internal enum naming the P1 thermistor type and thermistor fault detect settings.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    internal enum EncoderThermistorSetupField
    {
        P1ThermistorType,
        P1ThermistorFaultDetect
    }
}
