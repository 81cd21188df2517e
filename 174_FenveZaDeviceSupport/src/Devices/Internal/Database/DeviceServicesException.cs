/*
 * Defines an exception that writes its message to an NLog logger while it is being constructed.
 * The level follows the TraceEventType passed in: Information logs as Info, Warning as Warn, and
 * every other value, Critical and Verbose included, as Error. The logged text is the message
 * followed by the EventId name in parentheses, and Message adds the inner exception's message
 * after a space.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics;
using NLog;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    internal class DeviceServicesException : ApplicationException
    {
        public DeviceServicesException()
        {
        }

        /// <summary>
        /// For example ("Name attribute missing", Error, Loading) logs "Name attribute missing
        /// (Loading)" at Error, with this instance as the logged exception.
        /// </summary>
        public DeviceServicesException(string message, TraceEventType type, EventId eventId)
            : base(message)
        {
            switch (type)
            {
                case TraceEventType.Information:
                    Log.Info(this, message + " (" + eventId.ToString() + ")");
                    break;
                case TraceEventType.Warning:
                    Log.Warn(this, message + " (" + eventId.ToString() + ")");
                    break;
                default:
                    Log.Error(this, message + " (" + eventId.ToString() + ")");
                    break;
            }
        }

        /// <summary>
        /// Passes the inner exception, not this instance, to the logger.
        /// </summary>
        public DeviceServicesException(string message, TraceEventType type, Exception inner, EventId eventId)
            : base(message, inner)
        {
            switch (type)
            {
                case TraceEventType.Information:
                    Log.Info(inner, message + " (" + eventId.ToString() + ")");
                    break;
                case TraceEventType.Warning:
                    Log.Warn(inner, message + " (" + eventId.ToString() + ")");
                    break;
                default:
                    Log.Error(inner, message + " (" + eventId.ToString() + ")");
                    break;
            }
        }

        /// <summary>
        /// Deserialisation constructor; it logs nothing.
        /// </summary>
        protected DeviceServicesException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public enum EventId
        {
            DirectoryError = 1,
            FileCache = 2,
            ContentBuilding = 3,
            FamilyContent = 4,
            TypeContent = 5,
            VersionContent = 6,
            DeviceRequest = 7,
            MenuRequest = 8,
            ParameterRequest = 9,
            TextRequest = 10,
            Loading = 11,
        }

        public override string Message
        {
            get
            {
                if (this.InnerException != null)
                    return base.Message + " " + this.InnerException.Message;
                return base.Message;
            }
        }

        /// <summary>
        /// Static readonly, so it is set before any constructor can log through it.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
