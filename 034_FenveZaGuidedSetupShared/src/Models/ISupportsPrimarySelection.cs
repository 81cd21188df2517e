/*
 * Flags whether an item may be the primary selection and whether it is selected as primary.
 */
namespace FenveZa.GuidedSetup.Shared.Models
{
    public interface ISupportsPrimarySelection
    {
        bool IsValidAsPrimary { get; }

        bool IsSelectedAsPrimary { get; set; }
    }
}
