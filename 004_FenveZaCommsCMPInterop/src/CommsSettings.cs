using FenteVio;

namespace FenveZa.Comms.CMPInterop
{
  /// <summary>
  /// Comms server settings applied when comms start
  /// </summary>
  public class CommsSettings
  {
    public Protocol Protocol { get; set; }

    public BaudRate BaudRate { get; set; }

    public int ComPort { get; set; }

    public int TcpIpPort { get; set; }

    /// <summary>
    /// Settings for a protocol, with the standard CMP TCP/IP port (6160)
    /// </summary>
    public static CommsSettings Default(Protocol protocol)
    {
      return new CommsSettings { Protocol = protocol, TcpIpPort = 6160 };
    }

    /// <summary>
    /// The settings the comms server holds now
    /// </summary>
    public static CommsSettings Current()
    {
      var parameters = new KNM_PARAMETERS();
      new CTComms().GetParameters(ref parameters);
      return new CommsSettings
      {
        Protocol = (Protocol)parameters.Protocol,
        BaudRate = (BaudRate)parameters.BaudRate,
        ComPort = parameters.Port,
        TcpIpPort = parameters.TCPIPPort
      };
    }

    /// <summary>
    /// Writes these settings into the server's parameters
    /// </summary>
    internal void Apply(ref KNM_PARAMETERS parameters)
    {
      parameters.Protocol = (enmKnProtocols)Protocol;
      parameters.BaudRate = (enmKnBaudRates)BaudRate;
      parameters.Port = ComPort;
      parameters.TCPIPPort = TcpIpPort;
    }
  }
}
