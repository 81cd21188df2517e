/*
 * Adds drive-name handling to an identified property: the current name, a Rename over a given
 * connection that returns a bool, and name validation.
 */
namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.DriveName
{
    using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
    using FenveZa.Connection;

    internal interface IConnectedDriveName : IIdentifiedProperty
    {
        string DriveName { get; }

        bool Rename(IConnection connection, string newName);

        bool IsValidDriveName(string name);
    }
}
