/*
 * Names the H300 PID 1 reference source and digital reference fields.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.H300
{
    public enum PidReferenceField
    {
        Pid1RefSource,
        Pid1DigitalRef
    }
}
