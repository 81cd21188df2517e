/*
 * Segments refreshed from a connected property; the generic form exposes the resulting value
 * covariantly.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Segments.Base
{
    using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;

    internal interface IConnectedSegment
    {
        void UpdateConnectedValue(IConnectedProperty connectedProperty);
    }

    internal interface IConnectedSegment<out T> : IConnectedSegment
    {
        T ConnectedValue { get; }
    }
}
