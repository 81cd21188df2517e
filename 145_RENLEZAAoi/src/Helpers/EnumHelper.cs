/*
 * Lists the members of an enum type through Enum.GetValues and reshapes them into a name list or
 * dictionaries between names and values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Motors;

namespace RENLEZA.Aoi.Helpers
{
    internal static class EnumHelper
    {
        public static List<string> MotorTypeNames
        {
            get { return GetEnumReferences<MotorType>().Select(x => x.ToString()).ToList(); }
        }
        
        public static IDictionary<string, T> GetEnumNameValuePairs<T>() where T : Enum
        {
            return GetEnumReferences<T>().ToDictionary(x => x.ToString(), x => x);
        }

        /// <summary>
        /// Convert.ToInt32 throws for members outside the int range, and members sharing a value
        /// make ToDictionary throw on the duplicate key.
        /// </summary>
        public static IDictionary<int, string> GetEnumValueNamePairs<T>() where T : Enum
        {
            return GetEnumReferences<T>().ToDictionary(x => Convert.ToInt32(x), x => x.ToString());
        }

        internal static IEnumerable<T> GetEnumReferences<T>() where T : Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
