/*
 * Presents a send-to-file context as an ISendToCommandContext. The parameters are read straight
 * from the wrapped context. The workspace drive is looked up from the context's device each time
 * WorkspaceDrive is read.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Parameters;
using FenveZa.Setup.Commands;
using FenveZa.Setup.Tools;
using System.Collections.Generic;
using Device = FenveZa.Devices.IDevice;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Commands
{
    public class SendToCommandContext : ISendToCommandContext
    {
        public IWorkspaceDrive WorkspaceDrive => DeviceEx.GetWorkspaceDrive(_device);
        public IEnumerable<IParameter> Parameters => _sendToFileCommandContext.Parameters;
        readonly SendToFileCommandContext _sendToFileCommandContext;
        readonly Device _device;

        public SendToCommandContext(SendToFileCommandContext sendToFileCommandContext)
        {
            _sendToFileCommandContext = sendToFileCommandContext;
            // A null context leaves _device null.
            _device = sendToFileCommandContext?.Device;
        }
    }
}
