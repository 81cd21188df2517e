using FenveZa.ExtendedMotorDatabase.Models.Database;
using System;
using System.Collections.Generic;


 namespace FenveZa.ExtendedMotorDatabase.EqualityComparer
 {
/// <summary>
/// Treats two entries as the same record when their UniqueIdentifier matches, ignoring case.
/// </summary>
internal class ExtendedMotorPrimaryKeyComparer : IEqualityComparer<IDatabaseEntry>
{
    /// <summary>
    /// Determines whether the specified objects are equal.
    /// </summary>
    /// <param name="x">The first object of type <see cref="IDatabaseEntry" /> to compare.</param>
    /// <param name="y">The second object of type <see cref="IDatabaseEntry" /> to compare.</param>
    /// <returns>
    /// <c>true</c> if the specified objects are equal; otherwise, <c>false</c>.
    /// </returns>
    public bool Equals(IDatabaseEntry x, IDatabaseEntry y)
    {
        // Two nulls are equal; one null against a non-null never is.
        if (x == null && y == null)
        {
            return true;
        }
        if (x == null || y == null)
        {
            return false;
        }
        return string.Equals(x.UniqueIdentifier, y.UniqueIdentifier, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Returns a hash code for the specified object.
    /// </summary>
    /// <param name="obj">The <see cref="T:System.Object"></see> for which a hash code is to be returned.</param>
    /// <returns>
    /// A hash code for the specified object.
    /// </returns>
    /// <exception cref="T:System.ArgumentNullException">The type of <paramref name="obj"></paramref> is a reference type and <paramref name="obj"></paramref> is null.</exception>
    public int GetHashCode(IDatabaseEntry obj)
    {
        // A null identifier hashes to 0, in line with Equals treating two null identifiers as
        // equal.
        if (obj.UniqueIdentifier == null) { return 0; }
        // Uses the same case-insensitive comparer as Equals so "Abc" and "abc" land in the same
        // bucket.
        return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.UniqueIdentifier);
    }
}
}
