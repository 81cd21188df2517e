/*
 * Single key for the pipe fill mode parameter.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.StartAndStop
{
    public enum PipeFillingSetupModeField
    {
        PipeFillMode
    }
}
