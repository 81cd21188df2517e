namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base
{
    /// <summary>
    /// A property of a drive shown in the project overview that is read over the drive's connection.
    /// </summary>
    public interface IConnectedProperty
    {
    }
}
