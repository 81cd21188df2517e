/*
 * Classifies a slot segment as missing, empty or occupied.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Enums
{
    public enum SlotSegmentCategory
    {
        Missing,
        Empty,
        Occupied
    }
}
