/*
 * Segments updated from an offline IDrive. The generic form exposes the offline value typed as T.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Segments.Base
{
    using FenveZa.Services.Devices;

    internal interface IOfflineSegment
    {
        void UpdateOfflineValue(IDrive offlineDrive);
    }

    internal interface IOfflineSegment<T> : IOfflineSegment
    {
        T OfflineValue { get; }
    }
}
