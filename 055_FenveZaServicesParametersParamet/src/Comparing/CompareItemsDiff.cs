using FenveZa.Parameters;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Comparison;

namespace FenveZa.Services.Parameters.ParameterManager.Comparing
{

    /// <summary>
    /// Class implements the ICompareItemsDiff interface to support different compare categories.
    /// </summary>
    public class CompareItemsDiff : ICompareItemsDiff
    {
        /// <summary>
        /// Parameterless constructor leaves Category at its default enum value and both values
        /// null; callers then set the properties directly, since they are all writable.
        /// </summary>
        public CompareItemsDiff()
        {

        }

        /// <summary>
        /// Public constructor with the category and object values (target and source).
        /// </summary>
        /// <param name="category">As CompareCategory</param>
        /// <param name="targetValue">As object</param>
        /// <param name="sourceValue">As object</param>
        public CompareItemsDiff(CompareCategory category, object targetValue, object sourceValue)
        {
            // Values are stored as given with no null or type check, so either side may be null or
            // of differing types.
            Category = category;
            TargetValue = targetValue;
            SourceValue = sourceValue;
        }

        /// <summary>
        /// Gets or sets the category of the diff.
        /// </summary>
        public CompareCategory Category { get; set; }

        /// <summary>
        /// Gets or sets the target value.
        /// </summary>
        public object TargetValue { get; set; }

        /// <summary>
        /// Gets or sets the source value.
        /// </summary>
        public object SourceValue { get; set; }
    }
}
