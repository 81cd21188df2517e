/*
 * Passes to the handlers the option module selector model whose selected device changed.
 */
namespace FenveZa.GuidedSetup.Shared.Events
{
	using System;
	using Models.OptionModule;

	public class OptionModuleSelectedDeviceChangedEventArgs : EventArgs
    {
	    public OptionModuleSelectedDeviceChangedEventArgs(IOptionModuleSelectorModel selectorModel)
	    {
		    SelectorModel = selectorModel;
	    }

	    public IOptionModuleSelectorModel SelectorModel { get; }
    }
}
