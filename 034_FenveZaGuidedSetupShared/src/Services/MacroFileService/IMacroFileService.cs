/*
 * Macro file import and export, each returning a response object.
 */
namespace FenveZa.GuidedSetup.Shared.Services.MacroFileService
{
    public interface IMacroFileService
    {
        IMacroFileServiceResponse Import();

        IMacroFileServiceResponse Export();
    }
}
