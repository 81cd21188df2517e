/*
 * Criteria for filtering parameters: slot, menu and parameter numbers, plus free text.
 */
namespace FenveZa.Services.UI.Views
{
    public interface IParameterFilter
    {
        int SlotNumber { get; }
        int MenuNumber { get; }
        int ParameterNumber { get; }
        string FilterText { get; }
    }
}
