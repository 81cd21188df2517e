using System;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.Models
{
    /// <summary>
    /// Categories of differences between drives, ordered by severity
    /// </summary>
    public enum DiffCategory
    {
        /// <summary>
        /// Values follow declaration order, so Blocking is 0 and most severe; reordering renumbers
        /// all members.
        /// </summary>
        Blocking,     // RO vs Set (forward-blocking incompatibility)
        Major,        // Type/Units/Range/Step/Default mismatch
        Minor,        // Gain/Tune/UserSpeed/Torque values differ  
        Info          // UserName only, ACK notes
    }
}
