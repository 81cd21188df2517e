/*
 * Lists the S100 speed reference sources: four presets, digital reference, two analogue inputs,
 * frequency reference and PID 1 output.
 */
namespace RENLEZA.Aoi.Fields.S100.Control
{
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
}
