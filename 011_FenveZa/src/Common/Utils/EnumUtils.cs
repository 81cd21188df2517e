/*
 * Reflection helpers for enum types: listing every declared value, and reading a default from a
 * DefaultValueAttribute placed on the enum type itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace FenveZa.Common.Utils
{
    public static class EnumUtils
    {
        public static IEnumerable<T> GetValues<T>() where T: Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        public static T GetDefaultValue<T>() where T : Enum
        {
            DefaultValueAttribute[] attributes = (DefaultValueAttribute[]) typeof(T).GetCustomAttributes(typeof(DefaultValueAttribute), false);
            if(attributes.Length == 0)
            {
                // Without the attribute the zero value of the enum is returned, even if no member
                // is zero.
                return default(T);
            }

            // The attribute's value is cast directly, so it must hold a value of T.
            return (T) attributes[0].Value;
        }
    }
}
