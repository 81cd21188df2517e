/*
 * Same names as CompareRestrictions with other numbers; only AutoDetect shares value 3.
 */
namespace FenveZa.Services.Devices
{
    public enum DeviceTypeRestriction
    {
		None = 0,
		Family = 1,
		FullMatch = 2,
		AutoDetect = 3
    }
}
