// FenveZa.Common.TraceUtils: an assembly of the product that no part holds. Only the attribute that
// FenveZa.GuidedSetup.PlcControlledMotion puts on its view models; nothing in the tree reads it.
using System;

namespace FenveZa.Common.TraceUtils
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class TraceEnabledAttribute : Attribute
    {
        public TraceEnabledAttribute()
        {
        }

        public TraceEnabledAttribute(string name, bool enabled)
        {
            Name = name;
            Enabled = enabled;
        }

        public string Name { get; }

        public bool Enabled { get; }
    }
}
