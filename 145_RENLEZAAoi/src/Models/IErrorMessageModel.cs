/*
 * Carries an error title, message and ErrorLevel, all read-only.
 */
using RENLEZA.Aoi.Enums;

namespace RENLEZA.Aoi.Models
{
    public interface IErrorMessageModel
    {
        string Title { get; }
        string Message { get; }
        ErrorLevel ErrorLevel { get; }
    }
}
