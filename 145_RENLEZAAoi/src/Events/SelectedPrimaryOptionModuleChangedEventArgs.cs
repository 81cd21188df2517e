/*
 * Event data whose settable ChangedItem holds the option module selector model that changed.
 */
namespace RENLEZA.Aoi.Events
{
    using System;
    using Models.OptionModule;

    public sealed class SelectedPrimaryOptionModuleChangedEventArgs : EventArgs
    {
	    public IOptionModuleWithPrimarySelectionSelectorModel ChangedItem { get; set; }
    }
}
