using System;

namespace FenveZa.Devices
{
    /// <summary>
    /// The family part of a classifier; equal when the values are equal.
    /// </summary>
    public interface IFamily : IEquatable<IFamily>
    {
        string Name { get; }

        int Value { get; }
    }
}
