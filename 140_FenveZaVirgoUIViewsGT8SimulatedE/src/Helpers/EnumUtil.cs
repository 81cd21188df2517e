/*
 * Returns every declared value of enum T as a typed sequence; a non-enum T makes Enum.GetValues
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Helpers
{
    public static class EnumUtil
    {
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }


}
