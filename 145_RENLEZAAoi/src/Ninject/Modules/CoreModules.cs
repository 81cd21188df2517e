/*
 * Registers the bindings every implementation needs: the connect view and the settings, device and
 * command manager it exposes, a singleton parameter cache, and the view model and configuration
 * class picked by the implementation value.
 */
using RENLEZA.Aoi.Configuration;
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.Configuration.PlcCm;
using RENLEZA.Aoi.GuidedSetup;
using RENLEZA.Aoi.GuidedSetup.F600;
using RENLEZA.Aoi.GuidedSetup.PlcCm;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Views;
using FenveZa.Connect.Extensions;
using Ninject.Modules;

namespace RENLEZA.Aoi.Ninject.Modules
{
    public sealed class CoreModules : NinjectModule
    {
        private readonly IConnectView _connectView;
        private readonly Implementation _implementation;

        public CoreModules(IConnectView connectView, Implementation implementation)
        {
            _connectView = connectView;
            _implementation = implementation;
        }

        public override void Load()
        {
            // One constant serves both interfaces, so either one resolves to the same view object.
            Bind<IOpenViewService, IConnectViewParameters>().ToConstant(_connectView).InSingletonScope();

            // For F600 this binds F600ViewModel and PumpConfiguration, each as one instance shared
            // by both configuration interfaces. Any value other than the two cases throws during
            // Load, which stops kernel construction.
            switch(_implementation)
            {
                case Implementation.PlcCm:
                    Bind<PlcCmViewModel>().To<PlcCmViewModel>().InSingletonScope();
                    Bind<IAxisConfiguration, IConfigurationSettingsManager>().To<AxisConfiguration>().InSingletonScope();
                    break;
                case Implementation.F600:
                    Bind<F600ViewModel>().To<F600ViewModel>().InSingletonScope();
                    Bind<IPumpConfiguration, IConfigurationSettingsManager>().To<PumpConfiguration>().InSingletonScope();
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("GuidedSetup value was unsupported.");
            }

            // The view's properties are read once here, when the kernel is built. Objects later
            // assigned to those properties are not seen by the kernel.
            Bind<ISettingsProvider>().ToConstant(_connectView.Settings).InSingletonScope();
            Bind<IConnectDevice>().ToConstant(_connectView.Device).InSingletonScope();
            Bind<IConnectCommandManager>().ToConstant(_connectView.CommandManager).InSingletonScope();

             Bind<ICachedParameterRepository>().To<CachedParameterRepository>().InSingletonScope();
        }
    }
}
