/*
 * Exported startup task that creates one ADS engine when the application starts and registers it
 * with the custom protocol manager. The engine stays referenced by the handler's field.
 */
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Application;
using FenveZa.CommsServer;

namespace FenveZa.Services.Connections.TwinCATADSSupport
{
    [Export(typeof(IApplicationStartupTask))]
    internal class TwinCATADSSupportHandler : IApplicationStartupTask
    {
        private ICustomProtocolEngine _engine;

        public void ExecuteApplicationReadyTask()
        {
        }

        public void ExecuteApplicationStartupTask()
        {
            _engine = new AdsProtocolEngine();
            CustomProtocolManager.AddCustomProtocol(_engine);
        }
    }
}
