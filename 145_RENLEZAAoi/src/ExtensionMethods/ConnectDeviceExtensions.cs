namespace RENLEZA.Aoi.ExtensionMethods
{
    using System;
	using FenveZa.Connect.Extensions;

    /// <summary>
	/// Extension methods for <see cref="IConnectDevice" />
	/// </summary>
	public static class ConnectDeviceExtensions
    {
	    /// <summary>
	    /// Execute an action, going online with the drive first if it is not online yet.
	    /// </summary>
	    /// <param name="connectDevice">This instance.</param>
	    /// <param name="actionToExecute">The action to execute once online.</param>
		public static void GoOnlineAndExecute(this IConnectDevice connectDevice, Action actionToExecute)
	    {
		    if (connectDevice.IsOnline)
		    {
				actionToExecute();
		    }
		    else
		    {
				// When offline, the action is handed to GoOnline rather than called here. When and
				// whether it runs is then up to GoOnline.
				connectDevice.GoOnline(OnlineMismatchAction.Abort, false, actionToExecute);
			}
	    }
    }
}
