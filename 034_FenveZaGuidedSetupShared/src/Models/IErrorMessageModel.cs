/*
 * Read-only error entry: title, message and an ErrorLevel value.
 */
using FenveZa.GuidedSetup.Shared.Enums;

namespace FenveZa.GuidedSetup.Shared.Models
{
    public interface IErrorMessageModel
    {
        string Title { get; }

        string Message { get; }

        ErrorLevel ErrorLevel { get; }
    }
}
