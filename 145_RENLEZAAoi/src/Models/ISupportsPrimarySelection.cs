/*
 * Marks models that can be chosen as primary, with a validity flag and a settable selection.
 */
namespace RENLEZA.Aoi.Models
{
    public interface ISupportsPrimarySelection
    {
        bool IsValidAsPrimary { get; }
        bool IsSelectedAsPrimary { get; set; }
    }
}
