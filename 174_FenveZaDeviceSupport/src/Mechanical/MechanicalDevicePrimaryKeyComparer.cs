/*
 * Treats two devices as the same when their UniqueIdentifier strings match ignoring case under the
 * invariant culture, as needed for set or dictionary keys.
 */
using System;
using System.Collections.Generic;
using FenveZa.Mechanical;

namespace FenveZa.DeviceSupport.Mechanical
{
   internal class MechanicalDevicePrimaryKeyComparer : IEqualityComparer<IMechanicalDevice>
   {
      public bool Equals(IMechanicalDevice x, IMechanicalDevice y)
      {
         if (x == null && y == null)
         {
            return true;
         }
         else if (x == null || y == null)
         {
            return false;
         }
         return string.Equals(x.UniqueIdentifier, y.UniqueIdentifier, StringComparison.InvariantCultureIgnoreCase);
      }

      public int GetHashCode(IMechanicalDevice obj)
      {
         if (obj.UniqueIdentifier == null)
         {
            // Every null identifier hashes to 0, which agrees with Equals treating two null
            // identifiers as equal.
            return 0;
         }
         return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.UniqueIdentifier);
      }
   }
}
