/*
 * Guard helpers that throw ArgumentNullException for a null argument and ArgumentException for an
 * empty string or empty collection, naming the offending parameter in each exception.
 */
namespace FenveZa.Common.Utils.General
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Globalization;

    using FenveZa.Strings;

    public static class Requires
    {
        /// <summary>
        /// DebuggerStepThrough makes the debugger step over these guards, so stepping lands in the
        /// caller rather than inside the check.
        /// </summary>
        [DebuggerStepThrough]
        public static void NotNull<T>(T value, string parameterName)
            where T : class
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        [DebuggerStepThrough]
        public static void NotNullOrEmpty(string value, string parameterName)
        {
            // Null is checked first, so a null string raises ArgumentNullException instead of the
            // empty-string ArgumentException.
            Requires.NotNull(value, parameterName);

            if (value.Length == 0)
            {
                // The message is formatted from SR.EmptyStringParameterException with the current
                // culture and the parameter name.
                throw new ArgumentException(
                    String.Format(CultureInfo.CurrentCulture, SR.EmptyStringParameterException, parameterName), parameterName);
            }
        }

        /// <summary>
        /// Throw ArgumentException if collection is null or empty
        /// </summary>
        /// <typeparam name="T">Type of collection</typeparam>
        /// <param name="collection">Collection to check</param>
        /// <param name="parameterName">Name of parameter, only needed for Exception</param>
        [DebuggerStepThrough]
        public static void NotNullOrEmpty<T>(T collection, string parameterName)
            where T : class, ICollection
        {
            Requires.NotNull(collection, parameterName);

            // Only Count is tested, so a non-empty collection holding null elements still passes.
            if (collection.Count == 0)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, "Collection parameter {0} cannot be empty.", parameterName), parameterName);
            }
        }
    }
}
