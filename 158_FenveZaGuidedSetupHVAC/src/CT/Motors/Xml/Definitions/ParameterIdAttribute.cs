using System;

namespace FenveZa.GuidedSetup.CT.Motors.Xml.Definitions
{
    /// <summary>
    /// Marks a field enum member with the menu.parameter number (e.g. "1.06") of the drive
    /// parameter it stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ParameterIdAttribute : Attribute
    {
        public ParameterIdAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
