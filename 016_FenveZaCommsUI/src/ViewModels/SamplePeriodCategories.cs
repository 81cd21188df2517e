/*
 * Three sample-period categories backed by uint, where Slow holds the largest value and Fast the
 * smallest.
 */
namespace FenveZa.Comms.UI.ViewModels
{
    public enum SamplePeriodCategories : uint
    {
        Slow = 8000000U,
        Medium = 4000000U,
        Fast = 5000U
    }
}
