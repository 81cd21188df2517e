/*
 * Holds the compare option that each comparison source reads when building its labels.
 */
namespace FenveZa.Virgo.UI.Views.ParameterCompare.Models
{
    using FenveZa.Virgo.UI.Views.ParameterCompare.Helpers;

    internal class CompareSettings
    {
        public bool ComparingAgainstDefaults { get; set; }
    }
}
