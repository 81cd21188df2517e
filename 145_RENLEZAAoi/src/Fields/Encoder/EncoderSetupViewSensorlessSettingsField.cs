/*
 * Internal single-member enum naming the sensorless mode filter setting.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    internal enum EncoderSetupViewSensorlessSettingsField
    {
        SensorlessModeFilter
    }
}
