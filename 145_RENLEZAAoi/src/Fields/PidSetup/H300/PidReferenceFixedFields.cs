/*
 * Names the H300 fixed PID reference fields, digital reference and reference scaling.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.H300
{
    public enum PidReferenceFixedFields
    {
        Pid1DigitalRef,
        Pid1RefScaling
    }
}
