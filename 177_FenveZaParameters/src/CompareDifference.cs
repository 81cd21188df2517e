using FenveZa.Parameters.Internal;
using System;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Stores information pertaining to a single parameter that has been the subject of a compare operation.
    /// </summary>
    public class CompareDifference
    {
        public CompareDifference()
        {
        }

        /// <summary>
        /// Category and both values are stored as given; either value may be null when the
        /// parameter exists on only one side of the compare.
        /// </summary>
        public CompareDifference(CompareCategory category, Object targetValue, Object sourceValue)
        {
            this.Category = category;
            this.TargetValue = targetValue;
            this.SourceValue = sourceValue;
        }

        /// <summary>
        /// Indicates the parameter compare category.
        /// </summary>
        public CompareCategory Category { get; set; }

        /// <summary>
        /// The source value of the parameter in the source device/file.
        /// </summary>
        public Object SourceValue { get; set; }

        /// <summary>
        /// The value of the parameter in the target device/file.
        /// </summary>
        public Object TargetValue { get; set; }
    }
}
