/*
 * Pipe fill threshold, maximum time and PresetReference7, numbered 0 to 2.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.StartAndStop
{
    public enum PipeFillingSetupField
    {
        PipeFillThreshold,
        PipeFillMaximumTime,
        PresetReference7
    }
}
