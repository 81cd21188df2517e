namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base
{
    using FenveZa.Connection;

    /// <summary>
    /// Connected property that is read once from the drive when identified
    /// </summary>
    public interface IIdentifiedProperty : IConnectedProperty
    {
        /// <summary>
        /// Refresh the property using the given connection
        /// </summary>
        /// <param name="connection">The connection to read from.</param>
        void Refresh(IConnection connection);
    }
}
