using FenveZa.Devices;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Interface representing a parameter association (menu /parameter number and relationship)
    /// </summary>
    public interface IParameterReference
    {
        /// <summary>
        /// Target parameter, identified by menu and parameter number, together with how it relates.
        /// </summary>
        int MenuNumber { get; }
        /// <summary>
        /// Parameter number within the menu.
        /// </summary>
        int ParameterNumber { get; }
        /// <summary>
        /// Kind of relationship to the referenced parameter.
        /// </summary>
        RelationshipType Relationship { get; }
    }
}
