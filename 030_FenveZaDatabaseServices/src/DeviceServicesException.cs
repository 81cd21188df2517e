/*
 * Signals failures in loading and querying the device database and tags each one with an EventId.
 * The message-taking constructors log through NLog as soon as the exception is constructed, before
 * it is thrown or caught, at the level given by the TraceEventType argument. Message appends the
 * inner exception's message when there is one.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace FenveZa.DatabaseServices
{
    [Serializable]
    public class DeviceServicesException : ApplicationException
    {
        /// <summary>
        /// A single logger, shared by every instance, receives the entries written by the
        /// message-taking constructors.
        /// </summary>
        static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
        // constructors
        public DeviceServicesException()
        {
        }

        /// <summary>
        /// Exception tag uniquely identifying where exception was thrown.
        /// </summary>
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
            Loading = 11
            
        }

        /// <summary>
        /// Information maps to Info and Warning to Warn; every other level, Verbose and Critical
        /// included, is logged as Error. The entry reads, for example, "Name attribute missing
        /// (Loading)", because the enum converts to its member name.
        /// </summary>
        public DeviceServicesException(string message, TraceEventType type, EventId eventId) : base(message)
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

        /// <summary>
        /// Uses the same level mapping, but hands the inner exception to the logger so that its
        /// details go into the entry.
        /// </summary>
        public DeviceServicesException(string message, TraceEventType type, Exception inner, EventId eventId)
            : base(message, inner)
        {
            if (type == TraceEventType.Information)
            {
                Log.Info(inner, message + " (" + eventId + ")");
            }
            else if (type == TraceEventType.Warning)
            {
                Log.Warn(inner, message + " (" + eventId + ")");
            }
            else
            {
                Log.Error(inner, message + " (" + eventId + ")");
            }
        }

        protected DeviceServicesException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Example: an outer "Load failed" with an inner "File not found." yields "Load failed File
        /// not found.", joined by one space.
        /// </summary>
        public override string Message
        {
            get
            {
                if (InnerException != null)
                {
                    return base.Message + " " + InnerException.Message;
                }
                return base.Message;
            }
        }
    }
}
