/*
 * Immutable result of a settings step, created only through Succeeded or Failed. Failure is always
 * the negation of Success, and equality compares all four properties by value.
 */
using System;

namespace RENLEZA.Aoi.SettingsInitializers
{
    public sealed class SettingsInitializerResponse : ISettingsInitializerResponse
    {
        private SettingsInitializerResponse(bool success, string message, Exception exception)
        {
            Success = success;
            Failure = !success;
            Message = message;
            Exception = exception;
        }

        public static ISettingsInitializerResponse Succeeded()
        {
            // Every success carries an empty message and no exception, so any two results from
            // Succeeded are equal.
            return new SettingsInitializerResponse(true, string.Empty, null);
        }

        public static ISettingsInitializerResponse Failed(string message, Exception exception)
        {
            return new SettingsInitializerResponse(false, message, exception);
        }

        public bool Success { get; }
        public bool Failure { get; }
        public string Message { get; }
        public Exception Exception { get; }

        private bool Equals(SettingsInitializerResponse other)
        {
            // Exception is compared with object.Equals, which for exceptions without an override
            // means the same instance.
            return Success == other.Success && Failure == other.Failure &&
                   string.Equals(Message, other.Message) &&
                   Equals(Exception, other.Exception);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            var other = obj as SettingsInitializerResponse;
            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Mixes the same four fields that Equals compares, with a null message or
                // exception counting as 0, so equal responses hash alike.
                var hashCode = Success.GetHashCode();
                hashCode = (hashCode*397) ^ Failure.GetHashCode();
                hashCode = (hashCode*397) ^ (Message != null ? Message.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Exception != null ? Exception.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
