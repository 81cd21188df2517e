using System;
using System.Diagnostics;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// A fault of the database client. Like the service's DeviceServicesException it is logged
    /// when created, at the level its severity gives, tagged with where it was thrown.
    /// </summary>
    [Serializable]
    public class DatabaseClientException : ApplicationException
    {
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Exception tag identifying where the exception was thrown.
        /// </summary>
        public enum EventId
        {
            Slot = 1
        }

        public DatabaseClientException(string message, TraceEventType type, EventId eventId)
            : base(message)
        {
            if (type == TraceEventType.Information)
            {
                Log.Info(this, message + " (" + eventId + ")");
            }
            else if (type == TraceEventType.Warning)
            {
                Log.Warn(this, message + " (" + eventId + ")");
            }
            else
            {
                Log.Error(this, message + " (" + eventId + ")");
            }
        }
    }
}
