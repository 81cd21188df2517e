/*
 * Field key enum with one entry, the sensorless mode filter.
 */
using System.Text;

namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
{
    public enum EncoderSetupViewSensorlessSettingsField
    {
        SensorlessModeFilter
    }
}
