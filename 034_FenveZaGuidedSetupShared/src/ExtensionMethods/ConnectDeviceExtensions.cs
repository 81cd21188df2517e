namespace FenveZa.GuidedSetup.Shared.ExtensionMethods
{
    using System;
    using FenveZa.Connect.Extensions;

    public static class ConnectDeviceExtensions
    {
        /// <summary>
        /// Runs the action at once when the device is online; otherwise takes it online and hands
        /// the action to GoOnline, which runs it once the device is online.
        /// </summary>
        public static void GoOnlineAndExecute(this IConnectDevice connectDevice, Action actionToExecute)
        {
            if (connectDevice.IsOnline)
            {
                actionToExecute();
            }
            else
            {
                connectDevice.GoOnline(OnlineMismatchAction.Abort, false, actionToExecute);
            }
        }
    }
}
