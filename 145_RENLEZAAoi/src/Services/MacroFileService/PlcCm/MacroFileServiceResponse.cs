using System;

namespace RENLEZA.Aoi.Services.MacroFileService.PlcCm
{
    /// <summary>
    /// Encapsulates the result of a macro parameter file operation.
    /// </summary>
    public sealed class MacroFileServiceResponse : IMacroFileServiceResponse
    {
        /// <summary>
        /// Failure is always the inverse of Success, so callers may test either one.
        /// </summary>
        private MacroFileServiceResponse(bool success, string message, Exception exception)
        {
            Success = success;
            Failure = !success;
            Message = message;
            Exception = exception;
        }

        /// <summary>
        /// Creates a successful <see cref="IMacroFileServiceResponse"/>.
        /// </summary>
        /// <param name="message">The success message.</param>
        /// <returns><see cref="IMacroFileServiceResponse"/></returns>
        public static IMacroFileServiceResponse Succeeded(string message = "")
        {
            // The message defaults to an empty string. A success never carries an exception.
            return new MacroFileServiceResponse(true, message, null);
        }

        /// <summary>
        /// Creates a failed <see cref="IMacroFileServiceResponse"/>.
        /// </summary>
        /// <param name="message">The failure message.</param>
        /// <param name="exception">The exception.</param>
        /// <returns><see cref="IMacroFileServiceResponse"/></returns>
        public static IMacroFileServiceResponse Failed(string message, Exception exception)
        {
            // The exception may be null, for example on cancel or when a non-Success status is
            // returned.
            return new MacroFileServiceResponse(false, message, exception);
        }

        /// <summary>
        /// Gets a value indicating whether the result of the operation was successful.
        /// </summary>
        public bool Success { get; }

        /// <summary>
        /// Gets a value indicating whether there was a failure trying to perform the operation.
        /// </summary>
        public bool Failure { get; }

        /// <summary>
        /// Gets the result message.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Gets the exception that was reported, if the operation failed.
        /// </summary>
        public Exception Exception { get; }
    }
}
