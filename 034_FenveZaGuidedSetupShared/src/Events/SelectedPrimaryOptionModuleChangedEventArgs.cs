/*
 * Event data for a change of primary selection, carrying the option-module selector model whose
 * selection changed.
 */
namespace FenveZa.GuidedSetup.Shared.Events
{
    using System;
    using FenveZa.GuidedSetup.Shared.Models.OptionModule;

    public sealed class SelectedPrimaryOptionModuleChangedEventArgs : EventArgs
    {
        public IOptionModuleWithPrimarySelectionSelectorModel ChangedItem { get; set; }
    }
}
