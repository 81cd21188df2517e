/*
 * Extends the connected-property contract with a Refresh call that is given an IConnection.
 */
namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base
{
    using FenveZa.Connection;

    public interface IIdentifiedProperty : IConnectedProperty
    {
        void Refresh(IConnection connection);
    }
}
