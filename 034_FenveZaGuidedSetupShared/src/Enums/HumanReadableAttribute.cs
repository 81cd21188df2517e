using System;

namespace FenveZa.GuidedSetup.Shared.Enums
{
    /// <summary>
    /// The text shown for an enum member, with an optional alternative (short or variant) text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HumanReadableAttribute : Attribute
    {
        public HumanReadableAttribute(string name, string alternativeName = null)
        {
            Name = name;
            AlternativeName = alternativeName;
        }

        public string Name { get; }

        public string AlternativeName { get; }
    }
}
