/*
 * The outcome of a macro file operation: success and failure flags, a message and an exception.
 */
namespace RENLEZA.Aoi.Services.MacroFileService
{
	using System;

	public interface IMacroFileServiceResponse
	{
		bool Success { get; }
		bool Failure { get; }
		string Message { get; }

		Exception Exception { get; }
	}
}
