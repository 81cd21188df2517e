/*
 * Options for comparing devices as bit values; ExcludeOptions is zero and Default equals
 * IncludeOptions.
 */
namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    public enum DeviceComparisonOptions
    {
        ExcludeOptions = 0,
        IncludeOptions = 1 << 0,
        CompareParameterModifiedState = 1 << 1,
        CompareParameterValues = 1 << 2,
        Default = IncludeOptions
    }
}
