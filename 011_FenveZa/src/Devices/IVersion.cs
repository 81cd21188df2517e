using System;

namespace FenveZa.Devices
{
    /// <summary>
    /// The version part of a classifier; equal when the values are equal.
    /// </summary>
    public interface IVersion : IEquatable<IVersion>
    {
        string Name { get; }

        int Value { get; }
    }
}
