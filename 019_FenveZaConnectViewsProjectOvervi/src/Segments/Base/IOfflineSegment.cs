/*
 * Segments refreshed from the offline drive; the generic form exposes the resulting value
 * covariantly.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Segments.Base
{
    using FenveZa.Devices;

    internal interface IOfflineSegment
    {
        void UpdateOfflineValue(IDrive offlineDrive);
    }

    internal interface IOfflineSegment<out T> : IOfflineSegment
    {
        T OfflineValue { get; }
    }
}
