/*
 * Option-module selector that also carries a settable text reason for its selection.
 */
namespace FenveZa.GuidedSetup.Shared.Models.OptionModule
{
    public interface IOptionModuleSelectorWithReasonModel : IOptionModuleSelectorModel
    {
        string SelectionReason { get; set; }
    }
}
