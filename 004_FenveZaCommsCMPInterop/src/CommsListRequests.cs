using System.Linq;
using FenteVio;

namespace FenveZa.Comms.CMPInterop
{
  /// <summary>
  /// A parameter of a list read
  /// </summary>
  public class ParameterNumber
  {
    public ParameterNumber(int menu, int parameter)
    {
      Menu = menu;
      Parameter = parameter;
    }

    public int Menu { get; private set; }

    public int Parameter { get; private set; }
  }

  /// <summary>
  /// Reads several parameters in one request; the server marks an object it could not read by
  /// changing its type from a register
  /// </summary>
  public class ReadListRequest : CommsRequest
  {
    public ReadListRequest(string address, ParameterNumber[] parameters)
    {
      Address = address;
      Parameters = parameters;
    }

    public string Address { get; private set; }

    public ParameterNumber[] Parameters { get; private set; }

    public override void Run(CommsState state)
    {
      KNM_OBJ[] objects = Parameters.Select(p => Register(p.Menu, p.Parameter)).ToArray();
      Accepted(state, state.Comms.ReadObjectList(state.CommsUser, Address, objects, objects.Length));
    }

    public override void HandleResponse(CommsState state, int wParam, int lParam)
    {
      state.Complete(this, new ReadListResponse(this, (StatusCodes)lParam, ObjectValues(state, Parameters.Length)));
    }

    internal static ParameterNumberAndValue[] ObjectValues(CommsState state, int count)
    {
      return Enumerable.Range(0, count).Select(i =>
      {
        KNM_OBJ obj = state.Comms.get_ObjectListData(state.CommsUser, i);
        return new ParameterNumberAndValue { Menu = obj.AddrHigh, Parameter = obj.AddrLow, Value = obj.Value_I, Exponent = obj.Exponent, Ok = obj.ObjType == enmKN_OBJ_Types.KN_OBJ_REG };
      }).ToArray();
    }
  }

  /// <summary>
  /// Writes several parameters in one request
  /// </summary>
  public class WriteListRequest : CommsRequest
  {
    public WriteListRequest(string address, ParameterNumberAndValue[] values)
    {
      Address = address;
      Values = values;
    }

    public string Address { get; private set; }

    public ParameterNumberAndValue[] Values { get; private set; }

    public override void Run(CommsState state)
    {
      KNM_OBJ[] objects = Values.Select(v =>
      {
        KNM_OBJ obj = Register(v.Menu, v.Parameter);
        obj.Value_I = v.Value;
        obj.Exponent = v.Exponent;
        return obj;
      }).ToArray();
      Accepted(state, state.Comms.WriteObjectList(state.CommsUser, Address, objects, objects.Length));
    }

    public override void HandleResponse(CommsState state, int wParam, int lParam)
    {
      state.Complete(this, new WriteListResponse(this, (StatusCodes)lParam, ReadListRequest.ObjectValues(state, Values.Length)));
    }
  }

  public class ReadListResponse : CommsResponse
  {
    public ReadListResponse(ReadListRequest request, StatusCodes status, ParameterNumberAndValue[] values)
      : base(request, status)
    {
      Values = values;
    }

    public ParameterNumberAndValue[] Values { get; private set; }
  }

  public class WriteListResponse : CommsResponse
  {
    public WriteListResponse(WriteListRequest request, StatusCodes status, ParameterNumberAndValue[] values)
      : base(request, status)
    {
      Values = values;
    }

    /// <summary>
    /// The written parameters, each with whether the device took it
    /// </summary>
    public ParameterNumberAndValue[] Values { get; private set; }
  }

  /// <summary>
  /// The node a check-node request found: its CMP target id and slot. This comms server gives no
  /// check-node results, so none is made yet.
  /// </summary>
  public class CheckNodeResponse : CommsResponse
  {
    public CheckNodeResponse(CheckNodeRequest request, StatusCodes status, int targetId, int slot)
      : base(request, status)
    {
      TargetId = targetId;
      Slot = slot;
    }

    public int TargetId { get; private set; }

    public int Slot { get; private set; }
  }

  /// <summary>
  /// End of a file upload; the status is the server's verdict on the transfer
  /// </summary>
  public class FileReadResponse : CommsResponse
  {
    public FileReadResponse(FileReadRequest request, StatusCodes status)
      : base(request, status)
    {
    }
  }

  /// <summary>
  /// End of a file download; the status is the server's verdict on the transfer
  /// </summary>
  public class FileWriteResponse : CommsResponse
  {
    public FileWriteResponse(FileWriteRequest request, StatusCodes status)
      : base(request, status)
    {
    }
  }
}
