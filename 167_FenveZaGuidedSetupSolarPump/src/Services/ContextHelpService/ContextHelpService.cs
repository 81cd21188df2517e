using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContextHelpService
{
    public sealed class ContextHelpService : IContextHelpService
    {
        /// <summary>
        /// The help set Startup registers (ContextHelp\SolarPumpSolution\contexthelp.yml).
        /// </summary>
        public string HelpSource => "SolarPumpSolution";
    }
}
