using System;

namespace FenveZa.Devices
{
    /// <summary>
    /// The product part of a classifier; equal when the values are equal.
    /// </summary>
    public interface IProduct : IEquatable<IProduct>
    {
        string Name { get; }

        int Value { get; }
    }
}
