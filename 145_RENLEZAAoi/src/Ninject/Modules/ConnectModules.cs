/*
 * Registers the objects held by a given connect view with Ninject as singletons, so anything that
 * resolves the open-view service, the view parameters, the settings, the device or the command
 * manager gets those same instances.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.GuidedSetup;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Views;
using Ninject.Modules;

namespace RENLEZA.Aoi.Ninject.Modules
{
    public sealed class ConnectModules: NinjectModule
    {
        private readonly IConnectView _connectView;

        public ConnectModules(IConnectView connectView)
        {
            _connectView = connectView;
        }

        public override void Load()
        {
            Bind<IOpenViewService, IConnectViewParameters>().ToConstant(_connectView).InSingletonScope();
            Bind<ISettingsProvider>().ToConstant(_connectView.Settings).InSingletonScope();
            Bind<IConnectDevice>().ToConstant(_connectView.Device).InSingletonScope();
            Bind<IConnectCommandManager>().ToConstant(_connectView.CommandManager).InSingletonScope();
            // Unlike the bindings above, the container creates this repository itself, once, on
            // first resolve.
            Bind<ICachedParameterRepository>().To<CachedParameterRepository>().InSingletonScope();
        }
    }
}
