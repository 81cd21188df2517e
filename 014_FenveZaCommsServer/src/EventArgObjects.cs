using System;
using System.ComponentModel;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Event arguments object for MessageTransmissionEventArgs
    /// </summary>
    public class MessageTransmissionEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Only the request is kept. MessageId and Payload are read from it each time they are
        /// accessed, so Payload reflects the message's state at that moment and calls ToBytes again
        /// on every read.
        /// </summary>
        private readonly ECMPMessageRequestBase _message;

        /// <summary>
        /// Constructor for MessageTransmissionEventArgs.
        /// </summary>
        /// <param name="address">The address of the device receiving the message.</param>
        /// <param name="msg">The message the device is to receive.</param>
        /// <param name="headers">The headers to send with the message.</param>
        public MessageTransmissionEventArgs(Connection.CommsAddress address, ECMPMessageRequestBase msg, HeaderOptions headers)
        {
            // Handlers can set Cancel, inherited from CancelEventArgs, and it starts out false.
            // Acting on it is left to whoever raises the event.
            _message = msg;
            Address = address;
            HeaderOptions = headers;
        }

        /// <summary>
        /// Returns the Device address that this message was sent to.
        /// </summary>
        public Connection.CommsAddress Address { get; }

        /// <summary>
        /// Returns the Message ID that is being sent.
        /// </summary>
        public ECMPMessageRequestBase.T_MESSAGE_ID MessageId => _message.MessageID();

        /// <summary>
        /// Returns the payload of the message that is being sent.
        /// </summary>
        public byte[] Payload => _message.ToBytes();

        /// <summary>
        /// Returns the HeaderOptions that are being sent along wih the message.
        /// </summary>
        public HeaderOptions HeaderOptions { get; }
    }

    /// <summary>
    /// Event arguments object for MessageReceivedEventArgs
    /// </summary>
    public class MessageReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// MessageId and Payload are read through this response on each access. Payload hands back
        /// the response's own ResponseFrame array rather than a new one.
        /// </summary>
        private readonly ECMPMessageResponseBase _responseMessage;

        /// <summary>
        /// Constructor for MessageReceivedEventArgs
        /// </summary>
        /// <param name="address">Device address of drive that sent the message</param>
        /// <param name="response">Response Message</param>
        /// <param name="headers">Headers on the message</param>
        public MessageReceivedEventArgs(Connection.CommsAddress address, ECMPMessageResponseBase response, HeaderOptions headers)
        {
            // Invalid starts out false. A handler sets it to flag the response, and the code
            // raising the event reads it back afterwards.
            _responseMessage = response;
            Address = address;
            HeaderOptions = headers;
        }

        /// <summary>
        /// Returns the Device address that this message was received from.
        /// </summary>
        public Connection.CommsAddress Address { get; }

        /// <summary>
        /// Returns the Message ID from the device.
        /// </summary>
        public ECMPMessageResponseBase.T_MESSAGE_ID MessageId => _responseMessage.MessageId;

        /// <summary>
        /// Returns the payload of the message that was received from the device.
        /// </summary>
        public byte[] Payload => _responseMessage.ResponseFrame;

        /// <summary>
        /// Returns the HeaderOptions that were received along wih the message from the device.
        /// </summary>
        public HeaderOptions HeaderOptions { get; }

        /// <summary>
        /// Returns whether the message from the device is to be considered invalid.
        /// </summary>
        public bool Invalid { get; set; }
    }

    /// <summary>
    /// The individual tasks from the CurrentTasks message
    /// </summary>
    public class MonitoredTask
    {
        /// <summary>
        /// The TaskID
        /// </summary>
        public byte TaskID { get; private set; }
        /// <summary>
        /// The Free Resource currently available for the task
        /// </summary>
        public byte FreeResource { get; private set; }
        /// <summary>
        /// The worst case available resource for the task
        /// </summary>
        public byte FreeResourceWorstCase { get; private set; }

        /// <summary>
        /// The Constructor
        /// </summary>
        /// <param name="id">The TaskID</param>
        /// <param name="freeResource">The Free Resource currently available for the task</param>
        /// <param name="freeResourceWorstCase">The worst case available resource for the task</param>
        public MonitoredTask(byte id, byte freeResource, byte freeResourceWorstCase)
        {
            TaskID = id;
            FreeResource = freeResource;
            FreeResourceWorstCase = freeResourceWorstCase;
        }

        /// <summary>
        /// Parse a byte[] into a MonitoredTask.
        /// </summary>
        /// <param name="rawData">The byte array containing the MonitoredTask.</param>
        /// <returns>A new MonitoredTask</returns>
        /// <exception cref="InvalidOperationException">
        /// Raised when the rawData does not represent a single MonitoredTask.
        /// </exception>
        public static MonitoredTask Parse(byte[] rawData)
        {
            // Exactly three bytes are accepted: one each for the task ID, the current free
            // resource and the worst-case free resource. A shorter or longer array throws, so
            // callers splitting a CurrentTasks message must slice it into three-byte pieces first.
            // A null array throws on the Length access instead.
            if (rawData.Length != 3)
            {
                throw new InvalidOperationException("Incorrect data passed into MonitoredTask - Parse");
            }

            // Byte order is fixed: index 0 is the TaskID, 1 the current free resource, 2 the worst
            // case. For { 4, 60, 20 } this gives task 4 with 60 free now and 20 at worst.
            return new MonitoredTask(rawData[0], rawData[1], rawData[2]);
        }
    }
}
