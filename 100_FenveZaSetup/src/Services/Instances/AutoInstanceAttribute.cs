using System;
using System.Reflection;

namespace FenveZa.Setup.Services.Instances
{
    /// <summary>
    /// Attribute to mark a class for automatic instance registration.
    /// Used with <see cref="IInstanceManager.RegisterAssembly(Assembly)"/>
    /// </summary>
    public class AutoInstanceAttribute : Attribute
    {
        /// <summary>
        /// Gets the mapped type. This AutoInstance registration will only be used for that type.
        /// If null, it represents the type the class this attribute is applied to
        /// </summary>
        public Type Type { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoInstanceAttribute"/> class.
        /// <see cref="Type"/> is null.
        /// </summary>
        public AutoInstanceAttribute()
        {
            // With no AttributeUsage declared, this attribute fits any target, is allowed once per
            // target, and is inherited by derived classes.
            Type = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoInstanceAttribute"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        public AutoInstanceAttribute(Type type)
        {
            // Passing null gives the same result as the parameterless constructor, so the class's
            // own type is used.
            Type = type;
        }
    }
}
