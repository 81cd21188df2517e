/*
 * Registers the coordinators, content services, tab services and repositories for the S100
 * implementation, but only when the implementation value given at construction is S100. For any
 * other value Load binds nothing, so the module adds nothing to the kernel outside the S100 case.
 * Most bindings are singletons, and the page view model auto factory is generated by Ninject's
 * factory extension.
 */
namespace RENLEZA.Aoi.Ninject.Modules.S100
{
    using RENLEZA.Aoi.Configuration.S100;
    using RENLEZA.Aoi.Coordinators.ApplySetup;
    using RENLEZA.Aoi.Coordinators.ApplySetup.S100;
    using RENLEZA.Aoi.Coordinators.S100;
    using RENLEZA.Aoi.Factories.PageViewModel;
    using RENLEZA.Aoi.Factories.PageViewModel.S100;
    using RENLEZA.Aoi.GuidedSetup;
    using RENLEZA.Aoi.GuidedSetup.S100;
    using RENLEZA.Aoi.Functions.DriveResetService;
    using RENLEZA.Aoi.Functions.DriveResetService.S100;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.Services.ContentService.ApplySetup;
    using RENLEZA.Aoi.Services.ContentService.ApplySetup.S100;
    using ApplySetupContentService = RENLEZA.Aoi.Services.ContentService.ApplySetup.S100.ApplySetupContentService;
    using RENLEZA.Aoi.Services.ContentService.MotorSetup.S100;
    using RENLEZA.Aoi.Services.ContentService.S100;
    using RENLEZA.Aoi.Services.ContextHelpService;
    using RENLEZA.Aoi.Services.ContextHelpService.S100;
    using RENLEZA.Aoi.Services.DriveModeService;
    using RENLEZA.Aoi.Services.DriveModeService.Default;
    using RENLEZA.Aoi.Services.DriveResetService;
    using RENLEZA.Aoi.Services.TabNavigationService;
    using RENLEZA.Aoi.Services.TabNavigationService.S100;
    using RENLEZA.Aoi.Services.TabTitleService;
    using RENLEZA.Aoi.Services.TabTitleService.S100;
    using RENLEZA.Aoi.Services.TabVisibilityService;
    using RENLEZA.Aoi.Services.TabVisibilityService.S100;
    using global::Ninject.Extensions.Factory;
    using global::Ninject.Modules;

    public class S100Modules : NinjectModule
    {
        private readonly Implementation _implementation;

        public S100Modules(Implementation implementation)
        {
            _implementation = implementation;
        }

        public override void Load()
        {
            // The value is read once, when Ninject loads the module. The field is readonly, so the
            // choice cannot change after construction.
            if (_implementation == Implementation.S100)
            {
                LoadImp();
            }
        }

        private void LoadImp()
        {
            // Binding the concrete class to itself only adds singleton scope. Without this
            // binding, Ninject would still resolve the class implicitly, but it would build a new
            // instance on each request.
            this.Bind<S100ViewModel>().To<S100ViewModel>().InSingletonScope();
            this.Bind<IHeliumConfiguration>().To<HeliumConfiguration>().InSingletonScope();
            this.Bind<IWelcomePageSetupCoordinator>().To<WelcomePageSetupCoordinator>().InSingletonScope();
            this.Bind<IControlSetupCoordinator>().To<ControlSetupCoordinator>().InSingletonScope();
            this.Bind<ISpeedSetupCoordinator>().To<SpeedSetupCoordinator>().InSingletonScope();
            this.Bind<IApplySetupCoordinator>().To<ApplySetupCoordinator>().InSingletonScope();
            // The auto factory is a generated proxy that creates page view models through the
            // kernel. PageViewModelFactory is a separate written class that is bound next to it.
            this.Bind<IPageViewModelAutoFactory>().ToFactory().InSingletonScope();
            this.Bind<IPageViewModelFactory>().To<PageViewModelFactory>().InSingletonScope();
            this.Bind<ITabVisibilityService>().To<TabVisibilityService>().InSingletonScope();
            // This is the only binding here with no scope, so Ninject's default transient scope
            // gives every consumer its own TabTitleServiceS100 instance.
            this.Bind<ITabTitleService>().To<TabTitleServiceS100>();
            this.Bind<IDriveResetService>().To<DriveResetService>().InSingletonScope();
            this.Bind<IDriveModeService>().To<DriveModeService>().InSingletonScope();
            this.Bind<IContextHelpService>().To<ContextHelpService>().InSingletonScope();
            this.Bind<IMotorSetupContentService>().To<MotorSetupContentService>().InSingletonScope();
            this.Bind<IControlSetupContentService>().To<ControlSetupContentService>().InSingletonScope();
            this.Bind<ISpeedSetupContentService>().To<SpeedSetupContentService>().InSingletonScope();
            // The using alias at the top pins ApplySetupContentService to the class in the S100
            // namespace, even though the plain ApplySetup namespace is also imported.
            this.Bind<IApplySetupContentService>().To<ApplySetupContentService>().InSingletonScope();
            this.Bind<IDriveResetServiceFunctions>().To<DriveResetServiceFunctions>().InSingletonScope();
            this.Bind<ITabRepository>().To<TabRepositoryS100>().InSingletonScope();
            this.Bind<IContentRepository>().To<ContentRepository>().InSingletonScope();
        }
    }
}
