/*
 * Slot numbers for the offline and connected sides, each possibly null.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Segments.Base
{
    public interface ISlotSegment
    {
        int? OfflineSlotNumber { get; set; }
        int? ConnectedSlotNumber { get; set; }
    }
}
