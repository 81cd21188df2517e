/*
 * Carries the result of an initializer as success or failure, with an optional message and
 * exception, and gives it value equality.
 */
using System;

namespace FenveZa.GuidedSetup.Shared.Initializers
{
    public sealed class InitializerResponse : IInitializerResponse
    {
        /// <summary>
        /// The constructor is private, so instances come only from the two factories, and Failure
        /// is always the opposite of Success.
        /// </summary>
        private InitializerResponse(bool success, string message, Exception exception)
        {
            Success = success;
            Failure = !success;
            Message = message;
            Exception = exception;
        }

        public static IInitializerResponse Succeeded()
        {
            // Success carries an empty message and no exception.
            return new InitializerResponse(true, string.Empty, default);
        }

        public static IInitializerResponse Failed(string message, Exception exception = null)
        {
            return new InitializerResponse(false, message, exception);
        }

        public bool Success { get; }

        public bool Failure { get; }

        public string? Message { get; }

        public Exception? Exception { get; }

        private bool Equals(InitializerResponse other) =>
            Success == other.Success &&
            Failure == other.Failure &&
            Message == other.Message &&
            Equals(Exception, other.Exception);

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is InitializerResponse other && Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Mixes the four fields with the factor 397; unchecked lets the multiplications
                // wrap on overflow instead of throwing.
                return (((((Success.GetHashCode() * 397) ^ Failure.GetHashCode()) * 397) ^
                           (Message != null ? Message.GetHashCode() : 0))
                       * 397) ^ (Exception != null ? Exception.GetHashCode() : 0);
            }
        }
    }
}
