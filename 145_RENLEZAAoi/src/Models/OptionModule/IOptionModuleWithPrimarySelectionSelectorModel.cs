namespace RENLEZA.Aoi.Models.OptionModule
{
	/// <summary>
	/// Option module selector whose slot can be marked as the primary (PLC communication) module.
	/// </summary>
	public interface IOptionModuleWithPrimarySelectionSelectorModel : IOptionModuleSelectorModel, ISupportsPrimarySelection
	{
	}
}
