/*
 * Lists PLC choices; None is first, so it is the default value 0.
 */
namespace RENLEZA.Aoi.Enums.PlcCm
{
    public enum PlcType
    {
        None,
        Rockwell,
        Siemens
    }
}
