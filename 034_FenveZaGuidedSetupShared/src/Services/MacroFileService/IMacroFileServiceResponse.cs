/*
 * Macro file operation result: success and failure flags, a message and an exception.
 */
using System;

namespace FenveZa.GuidedSetup.Shared.Services.MacroFileService
{
    public interface IMacroFileServiceResponse
    {
        bool Success { get; }

        bool Failure { get; }

        string Message { get; }

        Exception Exception { get; }
    }
}
