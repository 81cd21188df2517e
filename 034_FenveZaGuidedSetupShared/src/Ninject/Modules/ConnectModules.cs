/*
 * Exposes a connect view, and the settings, device and command manager it carries, as Ninject
 * constants, and adds singleton cached and monitored parameter repositories on top of them.
 */
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using Ninject.Modules;

namespace FenveZa.GuidedSetup.Shared.Ninject.Modules
{
    public sealed class ConnectModules : NinjectModule
    {
        private readonly IConnectView _connectView;

        public ConnectModules(IConnectView connectView)
        {
            _connectView = connectView;
        }

        public override void Load()
        {
            // The same view object answers both interfaces. The module never creates it, so its
            // lifetime stays with the caller that passed it in.
            Bind<IConnectViewService, IConnectViewParameters>().ToConstant(_connectView).InSingletonScope();
            // Settings, Device and CommandManager are read once, when Load runs; if the view later
            // returns different objects, the kernel keeps the ones captured here.
            Bind<ISettingsProvider>().ToConstant(_connectView.Settings).InSingletonScope();
            Bind<IConnectDevice>().ToConstant(_connectView.Device).InSingletonScope();
            Bind<IConnectCommandManager>().ToConstant(_connectView.CommandManager).InSingletonScope();
            Bind<ICachedParameterRepository>().To<CachedParameterRepository>().InSingletonScope();
            Bind<IMonitoredParameterRepository>().To<MonitoredParameterRepository>().InSingletonScope();
        }
    }
}
