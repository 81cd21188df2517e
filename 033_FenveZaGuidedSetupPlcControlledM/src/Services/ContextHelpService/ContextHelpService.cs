using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.ContextHelpService
{
    /// <summary>
    /// Points the context help of the PLC controlled motion pages at its own help source.
    /// </summary>
    public sealed class ContextHelpService : IContextHelpService
    {
        public string HelpSource => "plccm";
    }
}
