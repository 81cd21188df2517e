/*
 * Segments updated from a connected property. The generic form also exposes the connected value
 * typed as T.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Segments.Base
{
    using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;

    internal interface IConnectedSegment
    {
        void UpdateConnectedValue(IConnectedProperty connectedProperty);
    }

    internal interface IConnectedSegment<T> : IConnectedSegment
    {
        T ConnectedValue { get; }
    }
}
