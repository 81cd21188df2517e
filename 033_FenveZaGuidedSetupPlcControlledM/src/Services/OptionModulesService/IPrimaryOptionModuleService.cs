namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService
{
    /// <summary>
    /// MEF contract under which each PLC's option module service is exported.
    /// </summary>
    public interface IPrimaryOptionModuleService
    {
    }
}
