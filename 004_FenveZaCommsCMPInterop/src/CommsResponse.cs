using System;

namespace FenveZa.Comms.CMPInterop
{
  public class CommsResponse
  {
    public CommsResponse(CommsRequest request, StatusCodes status)
    {
      Request = request;
      Status = status;
    }

    public CommsRequest Request { get; private set; }

    /// <summary>
    /// Status the comms server reported for the request
    /// </summary>
    public StatusCodes Status { get; private set; }
  }

  public class ReadResponse : CommsResponse
  {
    public ReadResponse(ReadRequest request, StatusCodes status, int value, int exponent)
      : base(request, status)
    {
      Value = value;
      Exponent = exponent;
    }

    public ReadRequest ReadRequest { get { return (ReadRequest)Request; } }

    public int Value { get; private set; }

    public int Exponent { get; private set; }
  }

  /// <summary>
  /// The comms server reported that no response came in time
  /// </summary>
  public class TimeoutResponse : CommsResponse
  {
    public TimeoutResponse(CommsRequest request)
      : base(request, StatusCodes.KN_ST_FAIL)
    {
    }
  }

  /// <summary>
  /// The comms server refused the request
  /// </summary>
  public class RequestFailedResponse : CommsResponse
  {
    public RequestFailedResponse(CommsRequest request, ReturnCodes returnCode)
      : base(request, StatusCodes.KN_ST_FAIL)
    {
      ReturnCode = returnCode;
    }

    public ReturnCodes ReturnCode { get; private set; }
  }

  public class CommsResponseEventArgs : EventArgs
  {
    public CommsResponseEventArgs(CommsRequest request, CommsResponse response)
    {
      Request = request;
      Response = response;
    }

    public CommsRequest Request { get; private set; }

    public CommsResponse Response { get; private set; }
  }

  /// <summary>
  /// A loop value of a parameter
  /// </summary>
  public class ParameterNumberAndValue
  {
    public int Menu { get; set; }

    public int Parameter { get; set; }

    public int Value { get; set; }

    public int Exponent { get; set; }

    public bool Ok { get; set; }
  }

  public class ParameterUpdateEventArgs : EventArgs
  {
    public ParameterUpdateEventArgs(string text, int userInfo, ParameterNumberAndValue value, bool timeOut)
    {
      Text = text;
      UserInfo = userInfo;
      Value = value;
      TimeOut = timeOut;
    }

    /// <summary>
    /// The value as text, as the comms server formats it
    /// </summary>
    public string Text { get; private set; }

    public int UserInfo { get; private set; }

    public ParameterNumberAndValue Value { get; private set; }

    public bool TimeOut { get; private set; }
  }
}
