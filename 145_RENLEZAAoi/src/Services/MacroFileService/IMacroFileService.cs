/*
 * Declares macro file import and export, each reporting its outcome through an
 * IMacroFileServiceResponse.
 */
namespace RENLEZA.Aoi.Services.MacroFileService
{
	public interface IMacroFileService
	{
		IMacroFileServiceResponse Import();

		IMacroFileServiceResponse Export();
	}
}
