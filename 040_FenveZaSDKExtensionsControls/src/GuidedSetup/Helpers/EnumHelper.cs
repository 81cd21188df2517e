using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.Helpers
{
    public static class EnumHelper
    {
        /// <summary>
        /// Every member of the enum, in value order.
        /// </summary>
        public static IEnumerable<T> GetEnumReferences<T>() where T : Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// Each member's number with its name; members sharing a number would throw.
        /// </summary>
        public static IDictionary<int, string> GetEnumValueNamePairs<T>() where T : Enum
        {
            return GetEnumReferences<T>().ToDictionary(x => Convert.ToInt32(x), x => x.ToString());
        }
    }
}
