/*
 * Registers the shared factories, services, repositories, helpers and the error display view model
 * of guided setup with Ninject. Every binding here is in singleton scope, so all consumers
 * resolved from one kernel share a single instance per bound type. Load only delegates to
 * LoadCommon. Two factory interfaces have no concrete class and are generated by the factory
 * extension, while the others map an interface to an implementation.
 */
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Monitors.IoMonitors;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.ChangeSlotModuleService;
using FenveZa.GuidedSetup.Shared.Services.FeedbackService;
using FenveZa.GuidedSetup.Shared.Services.SleepService;
using FenveZa.GuidedSetup.Shared.Services.TabNavigationService;
using FenveZa.GuidedSetup.Shared.StaticWrappers;
using FenveZa.GuidedSetup.Shared.Units;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories.Repositories;
using Ninject.Modules;
using Ninject.Extensions.Factory;

namespace FenveZa.GuidedSetup.Shared.Ninject.Modules
{
    public sealed class CommonModules : NinjectModule
    {
        public override void Load()
        {
            LoadCommon();
        }

        private void LoadCommon()
        {
            // ToFactory makes Ninject generate the factory interface's implementation, whose
            // methods create their results through the kernel, so no handwritten factory class is
            // needed.
            Bind<IAoiTabItemViewModelAutoFactory>().ToFactory().InSingletonScope();
            Bind<ICommandAutoFactory>().ToFactory().InSingletonScope();
            Bind<IErrorDisplayViewModelFactory>().To<ErrorDisplayViewModelFactory>().InSingletonScope();
            Bind<IIoParameterModelFactory>().To<IoParameterModelFactory>().InSingletonScope();
            Bind<IParameterContentModelFactory>().To<ParameterContentModelFactory>().InSingletonScope();
            Bind<IPointParameterContentModelFactory>().To<PointParameterContentModelFactory>().InSingletonScope();
            // Both factory interfaces share this one binding, so in singleton scope they resolve
            // to the same ParameterModelFactory2 instance.
            Bind<IParameterModelFactory, IParameterModelFactory2>().To<ParameterModelFactory2>().InSingletonScope();
            Bind<ISlotParameterRepositoryFactory>().To<SlotParameterRepositoryFactory>().InSingletonScope();
            Bind<ITabNavigationService>().To<TabNavigationService>().InSingletonScope();
            Bind<IFeedbackService>().To<FeedbackService>().InSingletonScope();
            Bind<IPageValidationService>().To<PageValidationService>().InSingletonScope();
            Bind<IErrorService>().To<ErrorService>().InSingletonScope();
            Bind<IChangeSlotModuleService>().To<ChangeSlotModuleService>().InSingletonScope();
            Bind<ISleepService>().To<SleepService>().InSingletonScope();
            Bind<IPageViewModelAggregateService>().To<PageViewModelAggregateService>().InSingletonScope();
            // As a singleton, the IO monitor keeps one registry for the whole kernel, so models
            // registered from different pages are linked to each other.
            Bind<IIoMonitor>().To<IoMonitor>().InSingletonScope();
            // These repositories are singletons as well, so the data they hold is shared by
            // everything that injects them within the kernel.
            Bind<IInputOutputDataRepository>().To<InputOutputDataRepository>().InSingletonScope();
            Bind<ISlotEncoderDataRepository>().To<SlotEncoderDataRepository>().InSingletonScope();
            Bind<IRtmoeDataRepository>().To<RtmoeDataRepository>().InSingletonScope();
            Bind<IUnitsServiceDataRepository>().To<UnitsServiceDataRepository>().InSingletonScope();
            Bind<IParameterHelper>().To<ParameterHelper>().InSingletonScope();
            Bind<IIoParameterHelper>().To<IoParameterHelper>().InSingletonScope();
            Bind<IUnitsHelper>().To<UnitsHelper>().InSingletonScope();
            Bind<IEncoderSetupHelper>().To<EncoderSetupHelper>().InSingletonScope();
            Bind<IIoParameterContentModelFactory>().To<IoParameterContentModelFactory>().InSingletonScope();
            Bind<IApplySetupCoordinatorHelper>().To<ApplySetupCoordinatorHelper>().InSingletonScope();
            Bind<IOptionModuleSelectorHelper>().To<OptionModuleSelectorHelper>().InSingletonScope();
            Bind<IProductsWrapper>().To<ProductsWrapper>().InSingletonScope();
            // The error display view model is a singleton too, so every view that injects it sees
            // the same instance and state.
            Bind<IErrorDisplayViewModel>().To<ErrorDisplayViewModel>().InSingletonScope();
        }
    }
}
