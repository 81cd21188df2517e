/*
 * Registers the services, helpers, factories and view models that are bound whatever the
 * implementation value is, since the module takes no constructor arguments and binds
 * unconditionally. Every binding here is in singleton scope, so the kernel gives each consumer the
 * same instance of each service for the kernel's lifetime. The four auto factories get
 * implementations generated by Ninject's factory extension, and the rest map an interface to a
 * written class.
 */
namespace RENLEZA.Aoi.Ninject.Modules
{
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Factories.Repositories;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Monitors.IoMonitors;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.Services;
    using RENLEZA.Aoi.Services.AggregateService;
    using RENLEZA.Aoi.Services.ChangeSlotModuleService;
    using RENLEZA.Aoi.Services.FeedbackService;
    using RENLEZA.Aoi.Services.MacroFileService;
    using RENLEZA.Aoi.Services.MacroFileService.PlcCm;
    using RENLEZA.Aoi.Services.SleepService;
    using RENLEZA.Aoi.Services.TabNavigationService;
    using RENLEZA.Aoi.StaticWrappers;
    using RENLEZA.Aoi.Units;
    using RENLEZA.Aoi.ViewModels;
    using global::Ninject.Extensions.Factory;
    using global::Ninject.Modules;

    public sealed class CommonModules : NinjectModule
    {
        /// <summary>
        /// Ninject calls Load when the module is added to a kernel, and every binding is made in
        /// LoadCommon.
        /// </summary>
        public override void Load()
        {
            LoadCommon();
        }

        private void LoadCommon()
        {
            // ToFactory has the factory extension emit a proxy for the interface. The proxy's
            // methods create objects through the kernel, so the types these factories build still
            // get their constructor dependencies injected.
            this.Bind<IAoiTabItemViewModelAutoFactory>().ToFactory().InSingletonScope();
            this.Bind<IMotorSetupViewModelAutoFactory>().ToFactory().InSingletonScope();
            this.Bind<IOptionModuleSelectorModelAutoFactory>().ToFactory().InSingletonScope();
            this.Bind<ICommandAutoFactory>().ToFactory().InSingletonScope();
            // From here on each interface is mapped to a concrete class. If another loaded module
            // binds one of these interfaces again without a condition, Ninject finds two bindings
            // and fails when it is asked for a single instance.
            this.Bind<IErrorDisplayViewModelFactory>().To<ErrorDisplayViewModelFactory>().InSingletonScope();
            this.Bind<IIoParameterModelFactory>().To<IoParameterModelFactory>().InSingletonScope();
            this.Bind<IParameterContentModelFactory>().To<ParameterContentModelFactory>().InSingletonScope();
            this.Bind<IPointParameterContentModelFactory>().To<PointParameterContentModelFactory>().InSingletonScope();
            this.Bind<IParameterModelFactory>().To<ParameterModelFactory>().InSingletonScope();
            this.Bind<ISlotParameterRepositoryFactory>().To<SlotParameterRepositoryFactory>().InSingletonScope();
            this.Bind<ITabNavigationService>().To<TabNavigationService>().InSingletonScope();
            this.Bind<IFeedbackService>().To<FeedbackService>().InSingletonScope();
            this.Bind<IPageValidationService>().To<PageValidationService>().InSingletonScope();
            this.Bind<IErrorService>().To<ErrorService>().InSingletonScope();
            this.Bind<IMacroFileService>().To<MacroFileService>().InSingletonScope();
            this.Bind<IChangeSlotModuleService>().To<ChangeSlotModuleService>().InSingletonScope();
            this.Bind<ISleepService>().To<SleepService>().InSingletonScope();
            this.Bind<IPageViewModelAggregateService>().To<PageViewModelAggregateService>().InSingletonScope();
            this.Bind<IIoMonitor>().To<IoMonitor>().InSingletonScope();
            this.Bind<IDataRepository>().To<DataRepository>().InSingletonScope();
            this.Bind<IParameterHelper>().To<ParameterHelper>().InSingletonScope();
            this.Bind<IIoParameterHelper>().To<IoParameterHelper>().InSingletonScope();
            this.Bind<IUnitsHelper>().To<UnitsHelper>().InSingletonScope();
            this.Bind<IEncoderSetupHelper>().To<EncoderSetupHelper>().InSingletonScope();
            this.Bind<IIoParameterContentModelFactory>().To<IoParameterContentModelFactory>().InSingletonScope();
            this.Bind<IApplySetupCoordinatorHelper>().To<ApplySetupCoordinatorHelper>().InSingletonScope();
            this.Bind<IOptionModuleSelectorHelper>().To<OptionModuleSelectorHelper>().InSingletonScope();
            this.Bind<IProductsWrapper>().To<ProductsWrapper>().InSingletonScope();
            // As a singleton, this one error display view model is shared by everything that
            // injects it, so its state is seen by all of them.
            this.Bind<IErrorDisplayViewModel>().To<ErrorDisplayViewModel>().InSingletonScope();
        }
    }
}
