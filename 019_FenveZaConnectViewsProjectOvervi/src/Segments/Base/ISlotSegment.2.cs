/*
 * Holds nullable offline and connected slot numbers, both settable, for a segment.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Segments.Base
{
    public interface ISlotSegment
    {
        int? OfflineSlotNumber { get; set; }

        int? ConnectedSlotNumber { get; set; }
    }
}
