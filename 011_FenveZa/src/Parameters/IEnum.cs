using System;
namespace FenveZa.Parameters
{
    /// <summary>
    /// Represents a simple enum
    /// </summary>
    public interface IEnum : IEquatable<IEnum>
    {
        /// <summary>
        /// Display name together with the numeric value it stands for. The value is a long so that
        /// wide parameter values fit.
        /// </summary>
        string Name { get; }
        long Value { get; }
    }
}
