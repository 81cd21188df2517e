/*
 * An immutable error message whose title defaults to null and whose level defaults to Error when
 * only the message is given.
 */
using FenveZa.GuidedSetup.Shared.Enums;

namespace FenveZa.GuidedSetup.Shared.Models
{
    public sealed class ErrorMessageModel(string message, string title = null, ErrorLevel errorLevel = ErrorLevel.Error) : IErrorMessageModel
    {
        public string Title { get; } = title;
        public string Message { get; } = message;
        public ErrorLevel ErrorLevel { get; } = errorLevel;
    }
}
