using System;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// Container object for tunnelled frame messages
	/// </summary>
	/// <remarks>
	/// This object is the serialisable container for tunnelled frame messages.  It contains the portion of the
	/// tunnelled frame appropriate to this message.
	/// </remarks>
	internal class ECMPTunnelFrameMessageRequest : ECMPMessageRequestBase
	{
		private bool _ignoreControlFlags;

		/// <summary>
		/// Flag to indicate to generator/parser - ignores the control flags when constructing the payload data
		/// <remarks>
		/// Should only be used in order to send multiple unescaped CR/LF bytes to a SAP
		/// </remarks>
		/// </summary>
		[Obsolete("This property is no longer used - Setting this will no longer have an effect on any code path.")]
		public bool IgnoreControlFlags
		{
			get { return _ignoreControlFlags; }
			set { _ignoreControlFlags = value; }
		}

		/// <summary>
		/// Flag to indicate that this is the last (ie EOF present) message in a series of tunnelled frame messages for a product.
		/// </summary>
		public bool EndOfFrame { get; protected set; }
		/// <summary>
		/// Flag to indicate that this is the first (ie SOF present) message in a series of tunnelled frame messages for a product.
		/// </summary>
		public bool StartOfFrame { get; protected set; }
		/// <summary>
		/// Flag to indicate that when this message is received  
		/// by the product the SAP will wait for this particular message to get a response - which is a requirement for 
		/// normal operation.
		/// </summary>
		public bool CheckOutput { get; protected set; }
		/// <summary>
		/// Flag to indicate an error has occurred when parsing a command from a host.
		/// </summary>
		public bool Error { get; protected set; }
		/// <summary>
		/// The tunneled frame data which is part of this message
		/// </summary>
		public byte[] EmbeddedData { get; protected set; }

		/// <summary>
		/// Constructor, don't use - use CreateTunnelFrameRequest factory method instead
		/// </summary>
		protected ECMPTunnelFrameMessageRequest()
		{
			EndOfFrame = false;
			StartOfFrame = false;
			CheckOutput = false;
			Error = false;
			EmbeddedData = null;
			_ignoreControlFlags = false;
		}

		/// <summary>
		/// Converts the object to a byte array containing only the payload of the ECMP Message
		/// </summary>
		/// <remarks>
		/// This version sends the control flags _after_ the length.
		/// </remarks>
		/// <returns>The payload of the ECMP Message in byte array format</returns>
		internal override byte[] ToBytes()
		{
			// Determine the size of the data to be sent
			int dataLength = 0;
			if (EmbeddedData != null)
			{
				dataLength = EmbeddedData.Length;
			}

				// Create a byte array for the data to be transmitted
			byte[] messageData = new byte[3 + dataLength];

			// Locate the control data
			int messageIndex = 0;
			TunnelledMessageControlBits ControlBits = TunnelledMessageControlBits.Empty;
			// With the flag set, the control byte is sent as Empty. Only the constructor and this
			// property change the flag.
			if (!_ignoreControlFlags)
			{
				//
				// Set flags according to the values set in the message.
				// 
				if (StartOfFrame) ControlBits |= TunnelledMessageControlBits.StartOfFrame;
				if (EndOfFrame) ControlBits |= TunnelledMessageControlBits.EndOfFrame;
				if (CheckOutput) ControlBits |= TunnelledMessageControlBits.CheckOutput;
				if (Error) ControlBits |= TunnelledMessageControlBits.Error;
			}

			// Store the control bytes
			messageData[messageIndex] = (byte)ControlBits;
			messageIndex += 1;

			// The length is 16 bits, so data over 65535 bytes is cut short in the length field
			// while the full data is still copied.
			ByteManipulators.ToBigEndianBytesUINT16(messageData, ref messageIndex, (ushort)dataLength);

			// Populate the byte array
			for (int i = 0; i < dataLength; i++)
			{
				messageData[messageIndex] = EmbeddedData[i];
				messageIndex += 1;
			}

			// Return the byte array
			return messageData;
		}

		/// <summary>
		/// Factory method to create the correct type of messages to cover the tunnelled frame given in the dataToTunnel (input) parameter
		/// </summary>
		/// <param name="tunnelledData">The tunnelled frame data which is part of this message</param>
		/// <param name="startOfFrame">Flag to indicate that this is the first message in a series of tunnelled frame messages for a product.</param>
		/// <param name="endOfFrame">Flag to indicate that this is the last message in a series of tunnelled frame messages for a product.</param>
		/// <param name="checkOutput">Flag to indicate that the product's SAP will check for the arrival of a message response
		/// before allowing any new messages to be processed.</param>
		/// <returns>An ECMPTunnelFrameMessageRequest object containing the single message to be sent</returns>
		public static ECMPTunnelFrameMessageRequest CreateTunnelFrameRequest(byte[] tunnelledData, bool startOfFrame, bool endOfFrame, bool checkOutput)
		{
			var message = new ECMPTunnelFrameMessageRequest() { StartOfFrame = startOfFrame, EndOfFrame = endOfFrame, CheckOutput = checkOutput, EmbeddedData = tunnelledData };
			return message;
		}

		public override T_MESSAGE_ID MessageID()
		{
			return T_MESSAGE_ID.REQ_TUNNEL_FRAME_MESSAGE_ID;
		}

		public override int TimeoutMs()
		{
			// A positive override takes precedence over the shared tunnel timeout.
			if (OverridingTimeout > 0)
				return OverridingTimeout;
			else
				return Timeouts().TunnelMessageTimeout;
		}

		/// <summary>
		/// This is a fixed value and does not follow the 3 + data length that ToBytes produces.
		/// </summary>
		public static int RequestLength { get { return 4; } }
	}
}
