namespace FenveZa.GuidedSetup.Shared.Constants
{
    /// <summary>
    /// The UnitPrecision enum contains a set of precision levels.
    /// </summary>
    public enum UnitPrecision
    {
        /// <summary>
        /// The Unit Precision 0
        /// </summary>
        Precision0,

        /// <summary>
        /// The Unit Precision 1
        /// </summary>
        Precision1,

        /// <summary>
        /// The Unit Precision 2
        /// </summary>
        Precision2,

        /// <summary>
        /// The Unit Precision 3
        /// </summary>
        Precision3,

        /// <summary>
        /// The Unit Precision 4
        /// </summary>
        Precision4,

        /// <summary>
        /// The Unit Precision 5
        /// </summary>
        Precision5,

        /// <summary>
        /// The Unit Precision 6
        /// </summary>
        Precision6,

        /// <summary>
        /// The Unit Precision 7
        /// </summary>
        Precision7,

        /// <summary>
        /// The Unit Precision 8
        /// </summary>
        Precision8,

        /// <summary>
        /// The Unit Precision 9
        /// </summary>
        Precision9,
    }
}
