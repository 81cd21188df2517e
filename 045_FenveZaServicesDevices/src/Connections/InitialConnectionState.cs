namespace FenveZa.Connection
{
   /// <summary>
   /// Initial state of connections retrieved from connection manager
   /// </summary>
   public enum InitialConnectionState
   {
      /// <summary>
      /// A new, disconnected connection
      /// </summary>
      Disconnected,
      /// <summary>
      /// A newly created connection that is connected.
      /// </summary>
      Connect,
      /// <summary>
      /// A newly created connection that is connected and identified.
      /// </summary>
      ConnectAndIdentify,
      /// <summary>
      /// Inherit state
      /// </summary>
      Inherit,
      /// <summary>
      /// Existing state. New connection will be in the same state as one that already exists, using the 
      /// given settings, ie if one exists and is connected, then a new connection will be connected with the given settings.
      /// and vice-versa for disconnected.
      /// </summary>
      Existing,
      /// <summary>
      /// Default effectively 'Inherit'
      /// </summary>
      Default = Inherit,
      /// <summary>
      /// The name callers use for <see cref="Connect"/>.
      /// </summary>
      Connected = Connect,
      // The name the setup device services (068) use.
      Open = Connect,
      // Names the connection manager (041) uses. This version has no separate disconnect after
      // a request time-out, so that flag adds nothing to ConnectWhenActive.
      DoNothing = Disconnected,
      Inactive = Disconnected,
      Active = Connect,
      ConnectWhenActive = Connect,
      DisconnectAfterRequestTimeout = Disconnected,
      ConnectToSameStateAs = Inherit,
      ExistingOnly = Existing,
      // The name the bus coupler deploy tool (075) uses.
      Identified = ConnectAndIdentify,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        Started = Connect,
        Online = Connect,
        OnlineLocked = ConnectAndIdentify,
        AppControlMode = Connect,
        // The project overview's name (FenveZa.Connect.Views.ProjectOverview).
        Established = Connect,
        // The keypad tool's name (FenveZa.Connect.Views.KeypadTool) for a connection it opens only to identify a keypad.
        Disabled = Disconnected
    }
}
