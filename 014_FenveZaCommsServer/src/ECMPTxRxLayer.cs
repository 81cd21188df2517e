/*
 * Wraps a user of the CTeCMP comms server so that ECMP requests can be framed and sent over RTU,
 * Ethernet, Bluetooth LE or a custom protocol engine, and their replies parsed and raised as
 * events. Each Start method picks the channel: it clears the current protocol, calls Stop to drop
 * any earlier registration or engine, registers with the comms server and sets the channel
 * parameters. Transmit builds the header with ECMPHeader, appends the payload and hands the frame
 * on. Replies come back through ProcessWindowsMessage or ReceiveCustomResponse, are checked by
 * ParseECMPHeader and are matched against the last transaction number before ECMPResponse or
 * ECMPFail fires. The maximum response sizes are static and shared by all instances.
 */
using FenteVio;
using System;
using System.Runtime.InteropServices;
using FenveZa.CommsServer.Internal;

namespace FenveZa.CommsServer
{
  [ComVisible(false)]
  internal sealed class ECMPTxRxLayer
  {
    /// <summary>
    /// Reads both response-size limits once per process from the general settings. A value outside
    /// 100..4096 is replaced by the default 1020, so a setting of 50 or 5000 ends up as 1020.
    /// </summary>
    static ECMPTxRxLayer()
    {
      _maxResponseSizeEth = Settings.GeneralSettings.GetValue("MaxResponseBufferSizeEth",
        (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE);

      if (_maxResponseSizeEth < (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE_LOWER || _maxResponseSizeEth > (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE_UPPER)
      {
        _maxResponseSizeEth = (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE;
      }

      _maxResponseSizeRtu = Settings.GeneralSettings.GetValue("MaxResponseBufferSizeRtu", (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE);

      if (_maxResponseSizeRtu < (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE_LOWER
        || _maxResponseSizeRtu > (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE_UPPER)
      {
        _maxResponseSizeRtu = (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE;
      }
    }

    /// <summary>
    /// RTU and Ethernet have their own limits. Every other protocol, such as Bluetooth, gets the
    /// fixed default of 1020.
    /// </summary>
    internal static int GetMaxResponseSize(T_ECMP_PROTOCOL protocol)
    {
      switch (protocol)
      {
        case T_ECMP_PROTOCOL.ECMP_RTU:
          return _maxResponseSizeRtu;
        case T_ECMP_PROTOCOL.ECMP_ETHERNET:
          return _maxResponseSizeEth;
        default:
          return (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE;
      }
    }

    /// <summary>
    /// No range check here, and protocols other than RTU and Ethernet are silently ignored. The
    /// value is later packed into 12 bits of the header, so anything above 4095 is sent as 4095.
    /// </summary>
    internal static void SetMaxResponseSize(T_ECMP_PROTOCOL protocol, int size)
    {
      if (protocol == T_ECMP_PROTOCOL.ECMP_RTU)
      {
        _maxResponseSizeRtu = size;
      }

      if (protocol == T_ECMP_PROTOCOL.ECMP_ETHERNET)
      {
        _maxResponseSizeEth = size;
      }
    }

    /// <summary>
    /// These read-only properties expose the private size constants to callers outside this class.
    /// </summary>
    public static int MaxResponseSizeUpperLimit => (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE_UPPER;

    public static int MaxResponseSizeLowerLimit => (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE_LOWER;

    public static int MaxResponseSizeDefault => (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE;

    public static int MaxResponseSizeModbus => (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE_MODBUS;

    public static int MaxTransmitBufferSizeLowerLimit => (int)T_ECMP_CONSTANTS.MAX_TRANSMIT_SIZE_LOWER;

    public static int MaxTransmitBufferSizeUpperLimit => (int)T_ECMP_CONSTANTS.MAX_TRANSMIT_SIZE_UPPER;

    public static int MaxTransmitBuffer => (int)T_ECMP_CONSTANTS.MAX_TRANSMIT_SIZE;

    /// <summary>
    /// Max transmit buffer size for Bluetooth LE. Default is 100.
    /// </summary>
    public int MaxTransmitBufferBluetoothLE => _MaxTransmitBufferBluetoothLE;

    /// <summary>
    /// Per-instance value that UpdateMTU overwrites with the usable BLE payload size. It stays at
    /// 100 until an MTU query succeeds.
    /// </summary>
    private int _MaxTransmitBufferBluetoothLE = 100;

    /// <summary>
    /// Identifier that is requested from the KN Comms Server, stored here to:
    /// 1. Check for a received response that belongs to this instance
    /// 2. Allow deregistration when this instance is destroyed (and prevent deregistering
    ///    other instances).
    /// </summary>
    public int CommsServerUserID { get; set; }

    /// <summary>
    /// Both events are raised synchronously by ProcessWindowsMessage or ReceiveCustomResponse, on
    /// whichever thread calls them.
    /// </summary>
    public delegate void ECMPFailHandler(
  ECMPTxRxLayer sender,
  T_FAIL_TYPE FailType);
    public delegate void ECMPResponseHandler(
      ECMPTxRxLayer sender,
      ECMPMessageResponseBase Response);

    public event ECMPFailHandler ECMPFail;
    public event ECMPResponseHandler ECMPResponse;

    /// <summary>
    /// -1 marks the instance as unregistered. IsRegistered needs an ID above zero.
    /// </summary>
    public ECMPTxRxLayer()
    {
      CommsServerUserID = -1;
    }

    /// <summary>
    /// Each read advances the counter and returns it, so two reads give two different numbers.
    /// Values run from 1 to 255 and then wrap back to 1: with mTransaction at 255 the next read
    /// gives 1, and the first read after construction gives 2. ECMPHeader reads it once per frame,
    /// and replies are accepted only when they echo the latest value.
    /// </summary>
    private int TransactionNumber
    {
      get
      {
        mTransaction++;
        if (mTransaction > 255)
          mTransaction = 1;

        return mTransaction;
      }
    }

    public bool IsRegistered => CommsServerUserID > 0;

    /// <summary>
    /// Tears down both kinds of channel: the comms server user, if one is registered, and any
    /// custom engine. The CTeCMP instance itself is kept for the next Start.
    /// </summary>
    public void Stop()
    {
      // The handle is kept in a local because CommsServerUserID is reset before the deregistration
      // call.
      int handle = CommsServerUserID;

      // We no longer need to be able to respond to comms queries...
      if (meCMP != null && handle != -1)
      {
        CommsServerUserID = -1;    // Now will not respond to messages in ReceiveWindowMessage
        meCMP.DeleteUser(handle);
      }

      // We no longer need to be able to respond to comms queries...
      if (_customProtocolEngine != null)
      {
        _customProtocolEngine.Stop();
      }

      _customProtocolEngine = null;
    }

    /// <summary>
    /// Active channel, and null until a Start succeeds. Transmit uses CUSTOM to bypass the comms
    /// server, and ParseECMPHeader expects the 4-byte prefix only when the channel is ETHERNET.
    /// </summary>
    private Protocol.T_PROTOCOL? _protocol = null;


    /// <summary>
    /// The engine is adopted only if its Start returns 0. On a null engine, a non-zero start or any
    /// exception, the method returns FAILED with no channel active, because Stop has already
    /// removed the previous one.
    /// </summary>
    public T_STATUS StartCustom(int WindHandle, int NotifyMessage, ICustomProtocolEngine customProtocolEngine)
    {
      try
      {
        _protocol = null;
        Stop();

        if (customProtocolEngine == null || customProtocolEngine.Start() != 0)
        {
          return T_STATUS.FAILED;
        }
        _customProtocolEngine = customProtocolEngine;

        _protocol = Protocol.T_PROTOCOL.CUSTOM;
        return T_STATUS.OK;
      }
      catch (Exception)
      {
        return T_STATUS.FAILED;
      }
    }

    private ICustomProtocolEngine _customProtocolEngine;

    /// <summary>
    /// Unlike the Ethernet and RTU variants, a SetParameters failure here returns
    /// FAILED_TO_REGISTER and leaves _protocol null. Port 0 and a fixed baud value are passed.
    /// </summary>
    public T_STATUS StartBluetoothLE(int WindHandle, int NotifyMessage)
    {
      try
      {
        _protocol = null;
        Stop();

        // Create instance of KN Comms Server if necessary
        if (meCMP == null)
        {
          meCMP = new CTeCMP();
        }

        // Specify that this instance is to respond to comms queries (on the calling windows thread), from this point
        // onwards
        CommsServerUserID = meCMP.RegisterUser(enmSIGNAL_METHOD.KN_POST_MESSAGE,
          WindHandle, NotifyMessage);

        // An ID of zero or below fails IsRegistered and ends in FAILED_TO_REGISTER.
        if (IsRegistered)
        {
          CTComms cTComms = new CTComms();
          // Loads this user's timeouts and inter-retry period into the settings object returned by
          // ECMPMessageRequestBase.Timeouts().
          ECMPMessageRequestBase.Timeouts().LoadCommsUserSettings(cTComms[CommsServerUserID], cTComms.get_InterRetryPeriod(CommsServerUserID));

          // Specify the type of comms that we use
          if (meCMP.SetParameters(T_ECMP_PROTOCOL.ECMP_BLUETOOTH, CommsServerUserID, 0,
            FenteVio.enmKnBaudRates.KN_BAUD_5M) != 0)
          {
            System.Diagnostics.Trace.WriteLine("ECMPTxRxLayer: Failed to set parameters for BLE.");
            return T_STATUS.FAILED_TO_REGISTER;
          }

          _protocol = Protocol.T_PROTOCOL.BLUETOOTH_LE;

          return T_STATUS.OK;
        }

        return T_STATUS.FAILED_TO_REGISTER;
      }
      catch (Exception)
      {
        return T_STATUS.FAILED;
      }
    }

    private bool _MTUSet = false;

    /// <summary>
    /// Turns the link MTU reported for the device into the largest payload put in one BLE write by
    /// subtracting 14 bytes of framing. A reported 247 gives 233, which is then capped at 206; a
    /// reported 23 gives 9. A result of zero or less returns FAILED and keeps the previous size.
    /// The method needs meCMP from an earlier Start, and the primary address must parse as an
    /// unsigned 64-bit number or ulong.Parse throws.
    /// </summary>
    public T_STATUS UpdateMTU(Connection.CommsAddress DeviceAddress)
    {
      int MTU = meCMP.BLEGetMTU(ulong.Parse(DeviceAddress.PrimaryAddressAsString));

      // MTU includes payload length of 3, plus 8 bytes for encapsulating header
      MTU -= 11;
      // Remove L2CAP header
      MTU -= 3;

      if (MTU > 0)
      {
        // Limit to 206 as Google products seem to crash if it is higher.
        if (MTU > 206)
        {
          MTU = 206;
        }
        // Once this flag is set, Transmit stops querying the MTU for later Bluetooth frames.
        _MTUSet = true;
        _MaxTransmitBufferBluetoothLE = MTU;
        return T_STATUS.OK;
      }
      else
      {
        return T_STATUS.FAILED;
      }
    }

    /// <summary>
    /// A failed SetParameters is only traced here, and registration still counts as success.
    /// </summary>
    public T_STATUS StartEthernet(int WindHandle, int NotifyMessage)
    {
      try
      {
        _protocol = null;
        Stop();

        // Create instance of KN Comms Server if necessary
        if (meCMP == null)
        {
          meCMP = new CTeCMP();
        }

        // Specify that this instance is to respond to comms queries (on the calling windows thread), from this point
        // onwards
        CommsServerUserID = meCMP.RegisterUser(enmSIGNAL_METHOD.KN_POST_MESSAGE,
          WindHandle, NotifyMessage);

        if (IsRegistered)
        {
          FenteVio.CTComms cTComms = new FenteVio.CTComms();
          ECMPMessageRequestBase.Timeouts().LoadCommsUserSettings(cTComms[CommsServerUserID], cTComms.get_InterRetryPeriod(CommsServerUserID));

          // Specify the type of comms that we use
          if (meCMP.SetParameters(T_ECMP_PROTOCOL.ECMP_ETHERNET, CommsServerUserID, 0,
            enmKnBaudRates.KN_BAUD_19200) != 0)
          {
            System.Diagnostics.Trace.WriteLine("ECMPTxRxLayer: Failed to set parameters for Ethernet.");
          }

          _protocol = Protocol.T_PROTOCOL.ETHERNET;

          return T_STATUS.OK;
        }

        return T_STATUS.FAILED_TO_REGISTER;
      }
      catch (Exception)
      {
        return T_STATUS.FAILED;
      }
    }

    /// <summary>
    /// BaudRate is cast straight to the comms server's baud enum, so the two enums must share
    /// numeric values. As with Ethernet, a SetParameters failure is only traced.
    /// </summary>
    public T_STATUS StartRTU(int WindHandle, int NotifyMessage, int ComPort,
                              BaudRate.T_BAUD_RATE BaudRate)
    {
      try
      {
        _protocol = null;

        Stop();

        // Create instance of KN Comms Server if necessary
        if (meCMP == null)
        {
          meCMP = new CTeCMP();
        }

        // Specify that this instance is to respond to comms queries (on the calling windows thread), from this point
        // onwards
        CommsServerUserID = meCMP.RegisterUser(enmSIGNAL_METHOD.KN_POST_MESSAGE,
          WindHandle, NotifyMessage);

        if (IsRegistered)
        {
          CTComms cTComms = new CTComms();
          ECMPMessageRequestBase.Timeouts().LoadCommsUserSettings(cTComms[CommsServerUserID], cTComms.get_InterRetryPeriod(CommsServerUserID));

          // Specify the type of comms that we use
          if (meCMP.SetParameters(T_ECMP_PROTOCOL.ECMP_RTU, CommsServerUserID, ComPort,
            (FenteVio.enmKnBaudRates)BaudRate) != 0)
          {
            System.Diagnostics.Trace.WriteLine("ECMPTxRxLayer: Failed to set parameters for RTU.");
          }
          _protocol = Protocol.T_PROTOCOL.RTU;

          return T_STATUS.OK;
        }

        return T_STATUS.FAILED_TO_REGISTER;
      }
      catch (Exception)
      {
        return T_STATUS.FAILED;
      }
    }

    /// <summary>
    /// Gives the buffer size needed for a header: 5 fixed bytes, the options (or 1 byte for the
    /// null option code), 1 scheme byte or 2 with a slot, plus 4 for an IP address. A non-IP,
    /// network-addressed frame without options gives 5 + 1 + 1 = 7, exactly what ECMPHeader writes.
    /// An IP address adds 4 to reach 11.
    /// </summary>
    internal static int GetHeaderLength(Connection.CommsAddress address, HeaderOptions options)
    {
      int len = 5; // 5 due to generic ECMP header

      len += options == null ? 1 : options.Length;

      if (address.IsIPAddress)
      {
        len += 4;
      }

      if (address.Slot == -1)
      {
        len += 1;
      }
      else
      {
        len += 2;
      }

      return len;
    }

    /// <summary>
    /// Writes the request header at From and leaves From just past it. The order is: scheme, slot
    /// if bus-addressed, message type, transaction number, two bytes of maximum response size,
    /// message ID, then the options. Frame must have room for all of them, and each call uses up a
    /// transaction number.
    /// </summary>
    private void ECMPHeader(Connection.CommsAddress Address, int MessageID, ref byte[] Frame,
                            ref int From, HeaderOptions headerOptions)
    {
      // Addressing Scheme; if slot not specified use Network, else use Bus
      if (Address.Slot == -1)
      {
        Frame[From] = (byte)T_ECMP_ADDRESSING_SCHEME.ADDRESS_SCHEME_NETWORK;
        From++;
      }
      else
      {
        Frame[From] = (byte)T_ECMP_ADDRESSING_SCHEME.ADDRESS_SCHEME_BUS;
        From++;

        Frame[From] = (byte)Address.Slot;
        From++;
      }

      Frame[From] = (byte)T_ECMP_MESSAGE_TYPE.MESSAGE_TYPE_REQUEST;
      From++;

      Frame[From] = (byte)TransactionNumber;
      From++;

      // IP addresses use the Ethernet limit, and every other address, Bluetooth included, uses the
      // RTU limit. The 12-bit value goes high nibble first: 1020 is 0x3FC, written as 0x03 then
      // 0xFC.
      int maxResponseSize = Math.Min(GetMaxResponseSize(Address.IsIPAddress ?
        T_ECMP_PROTOCOL.ECMP_ETHERNET : T_ECMP_PROTOCOL.ECMP_RTU), 0xfff);

      Frame[From] = (byte)((maxResponseSize >> 8) & 0x0f);
      From++;

      Frame[From] = (byte)(maxResponseSize & 0xff);
      From++;

      Frame[From] = (byte)MessageID;
      From++;

      if (headerOptions != null)
      {
        headerOptions.ToBuffer(ref Frame, ref From);
      }
      else
      {
        Frame[From] = (byte)T_ECMP_CONSTANTS.OPTION_CODE_NULL;
        From++;
      }
    }

    /// <summary>
    /// The header buffer is sized by GetHeaderLength, filled from position 0 and trimmed to the
    /// bytes ECMPHeader writes. It does not get
    /// the 4-byte Ethernet prefix that Transmit adds for IP addresses.
    /// </summary>
    internal byte[] GetEcmpMessage(Connection.CommsAddress address, ECMPMessageRequestBase message, HeaderOptions options = null)
    {
      // Building a message this way uses up a transaction number, just as Transmit does.
      byte[] payload = message.ToBytes();

      byte[] headerBytes = new byte[GetHeaderLength(address, options)];
      int pos = 0;

      ECMPHeader(address, (int)message.MessageID(), ref headerBytes, ref pos, options);
      Array.Resize(ref headerBytes, pos);

      return ByteArrayMerger.Merge(headerBytes, payload);
    }

    /// <summary>
    /// Generate an ECMP message based on the data supplied and send it down the comms channel
    /// </summary>
    public T_STATUS Transmit(Connection.CommsAddress Address,
                             ECMPMessageRequestBase Message, HeaderOptions headerOptions)
    {
      // Serialization errors, such as the mixed-addressing exception from
      // ECMPWriteRequest.AddressingScheme, become FAILED here instead of propagating.
      byte[] ByteData;
      try
      {
        ByteData = Message.ToBytes();
      }
      catch (Exception)
      {
        return T_STATUS.FAILED;
      }

      return Transmit(Address, (int)Message.MessageID(), ByteData, ByteData.Length,
                      Message.TimeoutMs(), headerOptions);
    }

    /// <summary>
    /// Data must hold at least DataLength bytes. The 30 spare bytes in each buffer cover the
    /// header, whose fixed part adds at most 7 bytes to the options, and only pos bytes are sent.
    /// </summary>
    public T_STATUS Transmit(Connection.CommsAddress Address, int MessageID, byte[] Data, int DataLength, int TimeoutMs, HeaderOptions headerOptions)
    {
      if (_protocol == Protocol.T_PROTOCOL.CUSTOM)
      {
        byte[] customCommsBytes = new byte[30 + DataLength + ((headerOptions == null) ? 0 : headerOptions.Length)];

        int customPos = 0;
        ECMPHeader(Address, MessageID, ref customCommsBytes, ref customPos, headerOptions);
        for (int i = 0; i < DataLength; i++)
        {
          customCommsBytes[customPos] = Data[i];
          customPos++;
        }

        // With no engine the null-conditional yields null, which does not equal 0, so the result
        // is FAILED. Replies arrive later through ReceiveCustomResponse.
        return _customProtocolEngine?.Transmit(Address, customCommsBytes, customPos, TimeoutMs, ReceiveCustomResponse) == 0 ? T_STATUS.OK : T_STATUS.FAILED;
      }
      else if (IsRegistered)
      {
        // IP frames reserve 4 leading bytes for a length-and-check prefix, which is filled after
        // the header and payload are in place.
        int offset = Address.IsIPAddress ? 4 : 0;

        byte[] CommsBytes = new byte[30 + offset + DataLength + ((headerOptions == null) ? 0 : headerOptions.Length)];

        int pos = offset;

        ECMPHeader(Address, MessageID, ref CommsBytes,
          ref pos, headerOptions);

        for (int i = 0; i < DataLength; i++)
        {
          CommsBytes[pos] = Data[i];
          pos++;
        }

        if (Address.IsIPAddress)
        {
          // The length counts the header and payload but not the prefix. For 20 such bytes the
          // prefix is 0x00, 0x14, route 0, and check 0xFF ^ 0x00 ^ 0x14 ^ 0x00 = 0xEB.
          // ParseECMPHeader tests incoming frames with the same XOR.
          ushort n = (ushort)(pos - 4);  // account for the ControlWeb ECP header

          CommsBytes[0] = (byte)((n >> 8) & 0xff);
          CommsBytes[1] = (byte)(n & 0xff);

          CommsBytes[2] = 0;      // route
          CommsBytes[3] = (byte)(0xff ^ CommsBytes[0] ^ CommsBytes[1] ^ CommsBytes[2]);  // check byte
        }

        string addressString = Address.WholeAddressAsString;

        // Bluetooth devices are addressed by their primary address only, and the MTU is fetched on
        // the first transmit if it has not been set yet.
        if (Address.IsBluetoothAddress)
        {
          addressString = Address.PrimaryAddressAsString;
          if (!_MTUSet)
          {
            UpdateMTU(Address);
          }
        }

        // The comms server returns 0 when it accepts the frame. The reply, timeout or transmit
        // error arrives later as a window message for ProcessWindowsMessage.
        return (meCMP.TransmitData(CommsServerUserID,
                              addressString,
                              pos,
                              CommsBytes,
                              TimeoutMs) == 0) ? T_STATUS.OK : T_STATUS.FAILED;
      }
      else
      {
        // Neither a custom engine nor a registered comms server user is active.
        return T_STATUS.FAILED_TO_REGISTER;
      }
    }

    /// <summary>
    /// Reads a reply header starting at From and, on return, leaves From at the payload. Frames of
    /// 7 bytes or fewer return MessageTooShort. While the channel is ETHERNET, the 4-byte prefix is
    /// checked and skipped first, and a bad check byte gives FrameHeaderInconsistent. Otherwise the
    /// result is the status carried in the frame, unless the options fail to parse, so callers go
    /// on only for Success.
    /// </summary>
    internal EcmpFrameResponseStatus ParseECMPHeader(byte[] Frame, int Length, ref int From, out int MessageID, out int TransactionID, out HeaderOptions headerOptions)
    {
      MessageID = 0;
      TransactionID = 0;
      headerOptions = null;

      const int MinOutwardMessageLength = 7;
      if (Length > MinOutwardMessageLength)
      {
        if (_protocol.HasValue && _protocol == Protocol.T_PROTOCOL.ETHERNET)
        {
          if (Frame[From + 3] == (0xff ^ Frame[From] ^ Frame[From + 1] ^ Frame[From + 2]))
          {
            From += 4;
          }
          else
          {
            return EcmpFrameResponseStatus.FrameHeaderInconsistent;
          }
        }

        if (Frame[From] != (byte)T_ECMP_ADDRESSING_SCHEME.ADDRESS_SCHEME_NETWORK)
        {
          // We currently only support comms addressed as Network, so we can't deal with this comms
          return EcmpFrameResponseStatus.UnsupportedAddressingScheme;
        }
        From++;

        if (Frame[From] == (byte)T_ECMP_ADDRESSING_SCHEME.ADDRESS_SCHEME_BUS)
        {
          From++;
        }
        From++;

        // The echoed transaction number, which callers compare with mTransaction.
        TransactionID = Frame[From];
        From++;

        // In a reply, the frame status sits where the request had the high byte of the response
        // size. The low byte after it is skipped.
        EcmpFrameResponseStatus eResponse = (EcmpFrameResponseStatus)Frame[From];
        From++;
        From++;    // Max Data Out

        MessageID = Frame[From];
        From++;

        // A single null option code means no options; any other byte must parse as header options.
        if (Frame[From] == (byte)T_ECMP_CONSTANTS.OPTION_CODE_NULL)
        {
          From++;
        }
        else if (!HeaderOptions.FromBuffer(ref Frame, ref From, out headerOptions))
        {
          return EcmpFrameResponseStatus.InvalidHeaderOptions;
        }

        return eResponse;
      }

      return EcmpFrameResponseStatus.MessageTooShort;
    }

    /// <summary>
    /// Callback handed to the custom engine in Transmit. Non-OK statuses map to TIMEOUT,
    /// FAIL_TO_TRANSMIT or CORRUPT_RESPONSE. Because _protocol is CUSTOM here, ParseECMPHeader does
    /// not expect the Ethernet prefix.
    /// </summary>
    public void ReceiveCustomResponse(T_RESPONSE_STATUS Status, byte[] ResponseData)
    {
      if (Status == T_RESPONSE_STATUS.RESPONSE_TIMED_OUT)
      {
        if (ECMPFail != null)
          ECMPFail.Invoke(this, T_FAIL_TYPE.TIMEOUT);
      }
      else if (Status == T_RESPONSE_STATUS.FAILED_TO_TRANSMIT)
      {
        if (ECMPFail != null)
          ECMPFail.Invoke(this, T_FAIL_TYPE.FAIL_TO_TRANSMIT);
      }
      else if (Status != T_RESPONSE_STATUS.OK)
      {
        if (ECMPFail != null)
          ECMPFail.Invoke(this, T_FAIL_TYPE.CORRUPT_RESPONSE);
      }
      else
      {
        int from = 0;

        int MessageID;
        int TransactionID;
        HeaderOptions headerOptions;

        if (ParseECMPHeader(ResponseData, ResponseData.Length, ref from, out MessageID, out TransactionID, out headerOptions) == EcmpFrameResponseStatus.Success)
        {
          ECMPMessageResponseBase ResponseObject =
            ECMPMessageResponseBase.ConstructMessageFrom(ResponseData, from,
                                                         ResponseData.Length - from, MessageID,
                                                         headerOptions);

          // A reply whose transaction number differs from the latest one sent, such as a late
          // answer to an earlier request, is reported as corrupt instead of being delivered.
          if (ResponseObject != null
          && TransactionID == mTransaction)
          {
            ResponseObject.TimeStamp = DateTime.Now;
            ECMPResponse?.Invoke(this, ResponseObject);
          }
          else
          {
            ECMPFail?.Invoke(this, T_FAIL_TYPE.CORRUPT_RESPONSE);
          }
        }
        else
        {
          ECMPFail?.Invoke(this, T_FAIL_TYPE.CORRUPT_RESPONSE);
        }
      }
    }

    /// <summary>
    /// Handles the notification the comms server posts to the registered window, where wParam says
    /// what happened. Messages are ignored once Stop has cleared the ID, and unknown wParam values
    /// do nothing.
    /// </summary>
    public void ProcessWindowsMessage(int wParam, int lParam)
    {
      if (IsRegistered)
      {
        // The stamp is taken before the received data is fetched and is the one given to the
        // response object.
        DateTime TimeStamp = DateTime.Now;

        switch (wParam)
        {
          case (int)T_CTECMP_WINDOWS_MESSAGES_FROM.MESSAGE_TT_EXPIRED:
            if (ECMPFail != null)
              ECMPFail.Invoke(this, T_FAIL_TYPE.TIMEOUT);
            break;
          case (int)T_CTECMP_WINDOWS_MESSAGES_FROM.MESSAGE_TX_ERROR:
            if (ECMPFail != null)
              ECMPFail.Invoke(this, T_FAIL_TYPE.FAIL_TO_TRANSMIT);
            break;
          case (int)T_CTECMP_WINDOWS_MESSAGES_FROM.MESSAGE_RX_OK:
            byte[] CommsBuffer = new byte[1500];

            if (meCMP == null)
            {
              meCMP = new CTeCMP();
            }

            meCMP.ReceivedData(CommsServerUserID, CommsBuffer,
              out int ResponseLength);

            // A zero length from ReceivedData raises no event at all.
            if (ResponseLength != 0)
            {
              int from = 0;

              if (ParseECMPHeader(CommsBuffer, ResponseLength, ref from, out int MessageID, out int TransactionID, out HeaderOptions headerOptions) == EcmpFrameResponseStatus.Success)
              {
                ECMPMessageResponseBase ResponseObject =
                  ECMPMessageResponseBase.ConstructMessageFrom(CommsBuffer, from,
                                                               ResponseLength - from, MessageID,
                                                               headerOptions);

                if (ResponseObject != null
                && TransactionID == mTransaction)
                {
                  ResponseObject.TimeStamp = TimeStamp;
                  ECMPResponse?.Invoke(this, ResponseObject);
                }
                else
                {
                  ECMPFail?.Invoke(this, T_FAIL_TYPE.CORRUPT_RESPONSE);
                }
              }
              else
              {
                ECMPFail?.Invoke(this, T_FAIL_TYPE.CORRUPT_RESPONSE);
              }
            }
            break;
        }
      }
    }

    /// <summary>
    /// These bytes are used in the transmission protocol. Hence we are reducing the size of the data buffer that is transmitted.
    /// </summary>
    private enum T_ECMP_CONSTANTS
    {
      INTERCEPT = 1,
      DEFAULT_ROUTE = 2,
      OPTION_CODE_NULL = 0,
      ETHERNET_MTU = 1500,
      /// <summary>
      /// Default response size, used when a setting is out of range or a protocol has no limit of
      /// its own.
      /// </summary>
      MAX_RESPONSE_SIZE = 1020,
      /// <summary>
      /// Inclusive bounds for configured response sizes, applied by the static constructor only.
      /// </summary>
      MAX_RESPONSE_SIZE_UPPER = 4096,
      MAX_RESPONSE_SIZE_LOWER = 100,
      MAX_RESPONSE_SIZE_MODBUS = 220,
      MAX_TRANSMIT_SIZE_UPPER = 2048,
      MAX_TRANSMIT_SIZE = 328,
      MAX_TRANSMIT_SIZE_LOWER = 32,
      MAX_TRANSMIT_SIZE_MODBUS = 220
    };

    /// <summary>
    /// Reason passed with ECMPFail.
    /// </summary>
    public enum T_FAIL_TYPE
    {
      TIMEOUT,
      FAIL_TO_TRANSMIT,
      CORRUPT_RESPONSE
    };

    /// <summary>
    /// These fields are static, so a change through SetMaxResponseSize affects headers built by
    /// every instance.
    /// </summary>
    private static int _maxResponseSizeEth = (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE;
    private static int _maxResponseSizeRtu = (int)T_ECMP_CONSTANTS.MAX_RESPONSE_SIZE;
    /// <summary>
    /// Created by the first Start that needs it and kept across Stop.
    /// </summary>
    private CTeCMP meCMP;
    private int mTransaction = 1;  // Varying this number ensures that the registsered user gets signalled
  }
}
