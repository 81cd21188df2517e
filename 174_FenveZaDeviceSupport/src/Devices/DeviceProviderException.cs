/*
 * Defines the exception for device-provider failures, which logs itself through NLog when built.
 * The two logging constructors pick the log level from the trace type and add the event id to the
 * logged text.
 */
using System;
using System.Diagnostics;
using NLog;
using System.Runtime.Serialization;

namespace FenveZa.DeviceSupport.Devices
{
  [Serializable]
  public class DeviceProviderException : ApplicationException
  {
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    public enum EventId
    {
      Generic = 1,
      Server = 2,
      Classifier = 3,
      ValueProvider = 4,
      Device = 5,
      Slot = 6,
      Property = 7,
      Menu = 8,
      Group = 9,
      Parameter = 10
    } ;

    public DeviceProviderException()
    {
    }

    /// <summary>
    /// Information is logged as Info and Warning as Warn. Every other trace type, including
    /// Critical or Verbose, is logged as Error. The logged text is the message followed by the
    /// event id in brackets, e.g. "Invalid classifier family (Classifier)".
    /// </summary>
    public DeviceProviderException(string message, TraceEventType type, EventId eventId) :
      base(message)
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

    public DeviceProviderException(string message, TraceEventType type, Exception inner, EventId eventId)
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

    protected DeviceProviderException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    { }

    /// <summary>
    /// When another exception is wrapped, its message is added after a space, so Message shows both
    /// texts.
    /// </summary>
    public override String Message
    {
      get
      {
        if (InnerException != null)
        {
          return base.Message + " " + InnerException.Message;
        }
        else
        {
          return base.Message;
        }
      }
    }
  }
}
