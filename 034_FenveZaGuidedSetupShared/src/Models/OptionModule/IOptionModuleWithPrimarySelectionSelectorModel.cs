namespace FenveZa.GuidedSetup.Shared.Models.OptionModule
{
    /// <summary>
    /// An option module slot whose module can also be chosen as the primary module.
    /// </summary>
    public interface IOptionModuleWithPrimarySelectionSelectorModel : IOptionModuleSelectorModel, ISupportsPrimarySelection
    {
    }
}
