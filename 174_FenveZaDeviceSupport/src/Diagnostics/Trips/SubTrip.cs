using System;
using System.Diagnostics;

namespace FenveZa.DeviceSupport.Diagnostics.Trips
{
    /// <summary>
    /// A model class representing a historical cause of a drive trip.
    /// </summary>
    [DebuggerDisplay("{Id}: {Caption}")]
    public sealed class SubTrip : TripBase
    {
        /// <summary>
        /// Private constructor
        /// </summary>
        /// <param name="id">Sub trip Id</param>
        private SubTrip(string id)
        {
            this.Id = id;
        }
        
        /// <summary>
        /// The drive reported id value of the sub trip.
        /// </summary>
        /// <value>
        /// The id value, or id pattern, of a sub trip cause.
        /// </value>
        public string Id { get; internal set; }

        /// <summary>
        /// Instantiates the <see cref="SubTrip"/> from a given internal model.
        /// </summary>
        /// <param name="internalTrip">The parent trip internal model.</param>
        /// <returns>A populated <see cref="SubTrip"/> based on the parameters of the <paramref name="internalTrip"/>.</returns>
        internal static SubTrip FromInternalTrip(InternalTrip internalTrip)
        {
            // Internal ids take the form "parent.sub", and only the part after the first dot is
            // kept: "12.3" gives "3". An id with no dot throws IndexOutOfRangeException, and
            // anything after a second dot is dropped.
            return new SubTrip(internalTrip.Id.Split('.')[1])
            {
                Caption = internalTrip.Caption,
                Display = internalTrip.Display,
                Suggestions = internalTrip.Suggestions,
                Summary = internalTrip.Summary
            };
        }

        /// <summary>
        /// Determines whether a given integer id value matches the Id of this sub trip.
        /// </summary>
        /// <param name="id">The id to compare to this sub trip Id.</param>
        /// <returns>
        /// <c>true</c> if the specified id matches; otherwise, <c>false</c>.
        /// </returns>
        internal bool MatchesId(int id)
        {
            // A plain integer id matches only that exact value. A leading minus parses here too,
            // so "-5" is an exact match, not a range.
            if (int.TryParse(Id, out int result))
            {
                return id == result;
            }
            else
            {
                // ">=" must be tested before ">" and "<=" before "<". Otherwise ">=5" would reach
                // the ">" branch, where Substring(1) gives "=5", which fails to parse.
                if (Id.StartsWith(">="))
                {
                    if (int.TryParse(Id.Substring(2), out int greaterThanOrEqualToResult))
                    {
                        return id >= greaterThanOrEqualToResult;
                    }
                }
                else if (Id.StartsWith(">"))
                {
                    if (int.TryParse(Id.Substring(1), out int greaterThanResult))
                    {
                        return id > greaterThanResult;
                    }
                }
                else if (Id.StartsWith("<="))
                {
                    if (int.TryParse(Id.Substring(2), out int lessThanOrEqualToResult))
                    {
                        return id <= lessThanOrEqualToResult;
                    }
                }
                else if (Id.StartsWith("<"))
                {
                    if (int.TryParse(Id.Substring(1), out int lessThanResult))
                    {
                        return id < lessThanResult;
                    }
                }
                else if (Id.Contains("-"))
                {
                    // A range like "10-20" matches both ends inclusively. Any other number of
                    // parts, or bounds that do not parse, falls through to false.
                    string[] ids = Id.Split('-');
                    if (ids.Length == 2 && int.TryParse(ids[0], out int from) && int.TryParse(ids[1], out int to))
                    {
                        return id <= to && id >= from;
                    }
                }
                else if (Id.Contains("x"))
                {
                    // A pattern such as "x3" matches only two-character ids whose second character
                    // equals the pattern's second character, e.g. 13 or 93, but not 3 or 103. The
                    // pattern's first character is never compared.
                    string idStr = id.ToString();
                    return idStr.Length == 2 && idStr[1] == Id[1];
                }
            }
            // Operator patterns with unparsable numbers, and unrecognised patterns, never match.
            return false;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return (this.Caption ?? string.Empty);
        }
    }
}
