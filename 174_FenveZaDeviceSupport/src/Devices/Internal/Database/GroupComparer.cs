/*
 * Compares DatabaseGroup entries by Name and also treats a trailing "*" on the second group's name
 * as a prefix wildcard.
 */
using System.Collections.Generic;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    internal class GroupComparer : IEqualityComparer<DatabaseGroup>
    {
        #region Interface: IEqualityComparer

        /// <summary>
        /// Asymmetric: only y's name acts as a pattern. Example: x "Pump12", y "Pump*" gives prefix
        /// "Pump", so the result is true; with the arguments swapped it is false.
        /// </summary>
        public bool Equals(DatabaseGroup x, DatabaseGroup y)
        {
            bool equals = false;

            if (GetHashCode(x) == GetHashCode(y))
            {
                equals = true;
            }
            else if (y.Name.EndsWith("*") && x.Name.Length >= y.Name.Length)
            {
                string n = y.Name.Substring(0, y.Name.Length - 1);

                if (x.Name.StartsWith(n))
                {
                    equals = true;
                }
            }

            return equals;
        }

        public int GetHashCode(DatabaseGroup obj)
        {
            // A null group or null Name hashes to 0.
            return obj?.Name?.GetHashCode() ?? 0;
        }

        #endregion
    }
}
