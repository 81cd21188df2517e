/*
 * Holds the outcome of an initializer step as an immutable value: either a success with an empty
 * message and no exception, or a failure with a caller-supplied message and an optional exception.
 * The constructor is private, so instances come only from the two static factories. Equality
 * compares every property, so two separately created responses with the same content are equal.
 */
using System;

namespace RENLEZA.Aoi.Initializers
{
    public sealed class InitializerResponse : IInitializerResponse
    {
        public bool Success { get; }

        public bool Failure { get; }

        public string Message { get; }

        public Exception Exception { get; }
        
        private InitializerResponse(bool success, string message, Exception exception)
        {
            Success = success;
            // Failure is stored as the negation of Success, so exactly one of the two is true for
            // any instance.
            Failure = !success;
            Message = message;
            Exception = exception;
        }

        public static IInitializerResponse Succeeded()
        {
            return new InitializerResponse(true, string.Empty, null);
        }

        public static IInitializerResponse Failed(string message, Exception exception = null)
        {
            return new InitializerResponse(false, message, exception);
        }

        private bool Equals(InitializerResponse other)
        {
            // Static object.Equals treats two null exceptions as equal. Non-null exceptions
            // compare by reference unless their type overrides Equals.
            return Success == other.Success
                   && Failure == other.Failure
                   && Message == other.Message
                   && Equals(Exception, other.Exception);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return obj is InitializerResponse && Equals((InitializerResponse) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = Success.GetHashCode();
                // For Succeeded(), true hashes to 1 and false to 0, giving 1*397 ^ 0 = 397 before
                // Message and Exception are mixed in. Unchecked lets the multiplications wrap
                // instead of throwing.
                hashCode = (hashCode*397) ^ Failure.GetHashCode();
                hashCode = (hashCode*397) ^ (Message != null ? Message.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Exception != null ? Exception.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
