namespace RENLEZA.Aoi.Constants
{
    /// <summary>
    /// Units Precision enum.
    /// </summary>
    public enum UnitPrecision
    {
        /// <summary>Precision of no decimal places.</summary>
        Precision0,
        /// <summary>Precision of 1 decimal place.</summary>
        Precision1,
        /// <summary>Precision of 2 decimal places.</summary>
        Precision2,
        /// <summary>Precision of 3 decimal places.</summary>
        Precision3,
        /// <summary>Precision of 4 decimal places.</summary>
        Precision4,
        /// <summary>Precision of 5 decimal places.</summary>
        Precision5,
        /// <summary>Precision of 6 decimal places.</summary>
        Precision6,
        /// <summary>Precision of 7 decimal places.</summary>
        Precision7,
        /// <summary>Precision of 8 decimal places.</summary>
        Precision8,
        /// <summary>Precision of 9 decimal places.</summary>
        Precision9
    }
}
