using System.Windows.Threading;
using FenteVio;

namespace FenveZa.Comms.CMPInterop
{
  /// <summary>
  /// A request run on the comms thread. Run hands it to the comms server; the server answers by
  /// posting WM_COMMS to the comms window (wParam 1 on timeout, otherwise lParam is the status),
  /// which CMPComms passes to HandleResponse. A request that needs no answer completes in Run.
  /// </summary>
  public abstract class CommsRequest
  {
    public abstract void Run(CommsState state);

    public virtual void HandleResponse(CommsState state, int wParam, int lParam)
    {
      state.Complete(this, new CommsResponse(this, (StatusCodes)lParam));
    }

    /// <summary>
    /// Completes the request with a RequestFailedResponse if the server refused it, returns
    /// whether it was accepted
    /// </summary>
    protected bool Accepted(CommsState state, enmKnReturnCodes result)
    {
      if (result == enmKnReturnCodes.KN_E_OK)
        return true;
      state.Complete(this, new RequestFailedResponse(this, (ReturnCodes)result));
      return false;
    }

    protected static KNM_OBJ Register(int menu, int parameter)
    {
      return new KNM_OBJ { ObjType = enmKN_OBJ_Types.KN_OBJ_REG, AddrHigh = menu, AddrLow = parameter };
    }
  }

  /// <summary>
  /// Applies the settings (the server's own when null) and registers the request and loop users
  /// against the comms window
  /// </summary>
  public class StartCommsRequest : CommsRequest
  {
    readonly CommsSettings _settings;

    public StartCommsRequest(CommsSettings settings)
    {
      _settings = settings;
    }

    public override void Run(CommsState state)
    {
      state.Comms = new CTComms();
      if (_settings != null)
      {
        var parameters = new KNM_PARAMETERS();
        state.Comms.GetParameters(ref parameters);
        _settings.Apply(ref parameters);
        if (!Accepted(state, state.Comms.SetParameters(ref parameters)))
          return;
      }

      int window = state.CommsWindowHandle.ToInt32();
      state.CommsUser = state.Comms.RegisterUser((int)enmSIGNAL_METHOD.KN_POST_MESSAGE, window, CMPComms.WM_COMMS, "CMPComms");
      state.LoopCommsUser = state.Comms.RegisterUser((int)enmSIGNAL_METHOD.KN_POST_MESSAGE_LOOP_STREAM, window, CMPComms.WM_COMMS_LOOP, "CMPCommsLoop");
      if (state.CommsUser < 0)
        Accepted(state, (enmKnReturnCodes)state.CommsUser);
      else if (state.LoopCommsUser < 0)
        Accepted(state, (enmKnReturnCodes)state.LoopCommsUser);
      else
        state.Complete(this, null);
    }
  }

  /// <summary>
  /// Deletes the users and shuts down the comms thread's dispatcher
  /// </summary>
  public class StopCommsRequest : CommsRequest
  {
    public override void Run(CommsState state)
    {
      if (state.Comms != null)
      {
        state.Comms.DeleteUser(state.CommsUser);
        state.Comms.DeleteUser(state.LoopCommsUser);
      }
      state.Complete(this, null);
      Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
    }
  }

  /// <summary>
  /// Cancels the file transfer in progress (CMPComms acts on it at once, without queuing)
  /// </summary>
  public class CancelTransferRequest : CommsRequest
  {
    public override void Run(CommsState state)
    {
      state.Comms.CancelTransfer(state.CommsUser);
      state.Complete(this, null);
    }
  }

  public class ReadRequest : CommsRequest
  {
    public ReadRequest(string address, int menu, int parameter)
    {
      Address = address;
      Menu = menu;
      Parameter = parameter;
    }

    public string Address { get; private set; }

    public int Menu { get; private set; }

    public int Parameter { get; private set; }

    public override void Run(CommsState state)
    {
      KNM_OBJ obj = Register(Menu, Parameter);
      Accepted(state, state.Comms.ReadObject(state.CommsUser, Address, ref obj));
    }

    public override void HandleResponse(CommsState state, int wParam, int lParam)
    {
      KNM_OBJ obj = state.Comms.get_ObjectListData(state.CommsUser, 0);
      state.Complete(this, new ReadResponse(this, (StatusCodes)lParam, obj.Value_I, obj.Exponent));
    }
  }

  public class WriteRequest : CommsRequest
  {
    public WriteRequest(string address, int menu, int parameter, int value, int exponent)
    {
      Address = address;
      Menu = menu;
      Parameter = parameter;
      Value = value;
      Exponent = exponent;
    }

    public string Address { get; private set; }

    public int Menu { get; private set; }

    public int Parameter { get; private set; }

    public int Value { get; private set; }

    public int Exponent { get; private set; }

    public override void Run(CommsState state)
    {
      KNM_OBJ obj = Register(Menu, Parameter);
      obj.Value_I = Value;
      obj.Exponent = Exponent;
      Accepted(state, state.Comms.WriteObject(state.CommsUser, Address, ref obj));
    }
  }

  /// <summary>
  /// Adds a parameter to the loop user's loop; updates arrive as WM_COMMS_LOOP. Completes at once.
  /// </summary>
  public class AddParameterToLoopRequest : CommsRequest
  {
    readonly string _address;
    readonly int _menu, _parameter, _userInfo, _refreshInterval;

    public AddParameterToLoopRequest(string address, int menu, int parameter, int userInfo, int refreshInterval)
    {
      _address = address;
      _menu = menu;
      _parameter = parameter;
      _userInfo = userInfo;
      _refreshInterval = refreshInterval;
    }

    public override void Run(CommsState state)
    {
      KNM_OBJ obj = Register(_menu, _parameter);
      if (Accepted(state, state.Comms.AddToLoop(state.LoopCommsUser, _address, ref obj, _userInfo, _refreshInterval)))
        state.Complete(this, null);
    }
  }

  public class DeleteParameterFromLoopRequest : CommsRequest
  {
    readonly string _address;
    readonly int _menu, _parameter, _userInfo;

    public DeleteParameterFromLoopRequest(string address, int menu, int parameter, int userInfo)
    {
      _address = address;
      _menu = menu;
      _parameter = parameter;
      _userInfo = userInfo;
    }

    public override void Run(CommsState state)
    {
      KNM_OBJ obj = Register(_menu, _parameter);
      if (Accepted(state, state.Comms.DeleteFromLoop(state.LoopCommsUser, _address, ref obj, _userInfo)))
        state.Complete(this, null);
    }
  }

  public class CheckNodeRequest : CommsRequest
  {
    readonly string _address;

    public CheckNodeRequest(string address)
    {
      _address = address;
    }

    public override void Run(CommsState state)
    {
      Accepted(state, state.Comms.CheckNode(state.CommsUser, _address));
    }
  }

  /// <summary>
  /// Uploads a file from the device to the PC
  /// </summary>
  public class FileReadRequest : CommsRequest
  {
    readonly string _address, _deviceFile, _localFile;

    public FileReadRequest(string address, string deviceFile, string localFile)
    {
      _address = address;
      _deviceFile = deviceFile;
      _localFile = localFile;
    }

    public override void Run(CommsState state)
    {
      Accepted(state, state.Comms.UpLoad(state.CommsUser, _address, _deviceFile, _localFile));
    }

    public override void HandleResponse(CommsState state, int wParam, int lParam)
    {
      state.Complete(this, new FileReadResponse(this, (StatusCodes)lParam));
    }
  }

  /// <summary>
  /// Downloads a file from the PC to the device
  /// </summary>
  public class FileWriteRequest : CommsRequest
  {
    readonly string _address, _localFile, _deviceFile;

    public FileWriteRequest(string address, string localFile, string deviceFile)
    {
      _address = address;
      _localFile = localFile;
      _deviceFile = deviceFile;
    }

    public override void Run(CommsState state)
    {
      Accepted(state, state.Comms.DownLoad(state.CommsUser, _address, _localFile, _deviceFile));
    }

    public override void HandleResponse(CommsState state, int wParam, int lParam)
    {
      state.Complete(this, new FileWriteResponse(this, (StatusCodes)lParam));
    }
  }
}
