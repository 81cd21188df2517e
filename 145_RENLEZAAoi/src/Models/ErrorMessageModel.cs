/*
 * Immutable error message with an optional title and a severity that is ErrorLevel.Error when the
 * caller gives none.
 */
using RENLEZA.Aoi.Enums;

namespace RENLEZA.Aoi.Models
{
    public sealed class ErrorMessageModel : IErrorMessageModel
    {
        public ErrorMessageModel(string message, string title = null, ErrorLevel errorLevel = ErrorLevel.Error)
        {
            Message = message;
            Title = title;
            ErrorLevel = errorLevel;
        }

        public string Title { get; }

        public string Message { get; }

        public ErrorLevel ErrorLevel { get; }
    }
}
