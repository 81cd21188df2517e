/*
 * Registers the HVAC guided setup's services with Ninject: the view model, pump configuration,
 * content services, coordinators, page descriptors, helpers, the hand-off-auto settings
 * initializer and the function classes. Every binding except the tab title service is a
 * kernel-wide singleton. Consumers such as SummaryPageViewModel therefore share one coordinator or
 * content service instance, and state held in it is seen by all of them. Page descriptors are not
 * listed one by one; a convention scan picks them up. Ninject resolves bindings on request, so the
 * order of statements in Load does not decide construction order.
 */
using FenveZa.GuidedSetup.HVAC.Coordinators;
using FenveZa.GuidedSetup.HVAC.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.HVAC.Coordinators.HandOffAuto;
using FenveZa.GuidedSetup.HVAC.Coordinators.Motor;
using FenveZa.GuidedSetup.HVAC.Functions.DriveResetServiceFunctions;
using FenveZa.GuidedSetup.HVAC.Functions.HandOffAuto;
using FenveZa.GuidedSetup.HVAC.Services.ContentService;
using FenveZa.GuidedSetup.HVAC.Services.ContentService.MotorSetup;
using FenveZa.GuidedSetup.HVAC.Services.ContentService.Pid;
using FenveZa.GuidedSetup.HVAC.Services.ContextHelpService;
using FenveZa.GuidedSetup.HVAC.Services.Motor;
using FenveZa.GuidedSetup.HVAC.Services.TabTitleService;
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.Shared.Coordinators.Motor;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Functions.DriveResetService;
using FenveZa.GuidedSetup.Shared.Functions.EncoderSlot;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Services.ContentService.ApplySetup;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.GuidedSetup.Shared.Services.DocumenationService;
using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.FeedbackService;
using FenveZa.GuidedSetup.Shared.Services.Motor;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService.WithReason;
using FenveZa.GuidedSetup.Shared.Services.SlotEncoderService;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using Ninject.Extensions.Conventions;
using Ninject.Extensions.Factory;
using Ninject.Extensions.NamedScope;
using Ninject.Modules;
using FenveZa.GuidedSetup.HVAC.Configuration;
using FenveZa.GuidedSetup.HVAC.Initializers.SettingsInitializers.HandOffAuto;

namespace FenveZa.GuidedSetup.HVAC.Ninject
{
    public sealed class HVACModules : NinjectModule
    {
        //================================================ G e n e r a l 
        #region GENERAL
        public override void Load()
        {
            // Self-binding in singleton scope, so every requester gets the same HVACViewModel for
            // the lifetime of the kernel.
            Bind<HVACViewModel>().To<HVACViewModel>().InSingletonScope();
            // Both interfaces share this one binding, so IPumpConfiguration and
            // ISettingsProviderImportExport resolve to the same PumpConfiguration instance.
            Bind<IPumpConfiguration, ISettingsProviderImportExport>().To<PumpConfiguration>().InSingletonScope();
            // ToFactory makes Ninject generate an implementation of this factory interface at
            // runtime. That relies on the factory extension, which Bootstrapper loads through
            // FuncModule.
            Bind<IOptionModuleSelectorModelAutoFactory>().ToFactory().InSingletonScope();

            // This is the only binding that is not a singleton. InParentScope, from the
            // named-scope extension, gives each object that receives ITabTitleService its own
            // instance, and that instance's lifetime follows its parent.
            Bind<ITabTitleService>().To<TabTitleService>().InParentScope();
            // IOptionModuleService and IOptionModuleWithSelectionReasonService resolve to one
            // shared singleton, so both interfaces work on the same object.
            Bind<IOptionModuleService, IOptionModuleWithSelectionReasonService>().To<OptionModuleWithSelectionReasonService>().InSingletonScope();
            Bind<IDriveModeService>().To<DriveModeService>().InSingletonScope();

            Bind<IDriveResetService>().To<DriveResetService>().InSingletonScope();
            // Binds only this closed generic form; a request for IMotorSelectionService with other
            // type arguments is not served by this line.
            Bind<IMotorSelectionService<Common.Devices.DriveModes, RENLEZA.Motors.MotorType>>().To<MotorSelectionService>().InSingletonScope();
            
            Bind<ISlotEncoderService>().To<SlotEncoderService>().InSingletonScope();
            Bind<IFeedbackCoreService>().To<FeedbackCoreService>().InSingletonScope();

            Bind<IMotorSetupContentService>().To<MotorSetupContentService>().InSingletonScope();
            Bind<IHandOffAutoSetupContentService>().To<HandOffAutoSetupContentService>().InSingletonScope();
            Bind<IPidSetupContentService>().To<PidSetupContentService>().InSingletonScope();
            Bind<IBacNetContentService>().To<BacNetContentService>().InSingletonScope();
            Bind<IFireModeContentService>().To<FireModeContentService>().InSingletonScope();
            Bind<IApplySetupContentService>().To<ApplySetupContentService>().InSingletonScope();
            Bind<IContextHelpService>().To<ContextHelpService>().InSingletonScope();
            Bind<IDocumentationService>().To<DocumentationService>().InSingletonScope();

            Bind<IPumpingModeCoordinator>().To<PumpingModeCoordinator>().InSingletonScope();
            Bind<IMotorSetupCoordinator>().To<MotorSetupCoordinator>().InSingletonScope();
            Bind<IHandOffAutoSetupCoordinator>().To<HandOffAutoSetupCoordinator>().InSingletonScope();
            Bind<IPidSetupCoordinator>().To<PidSetupCoordinator>().InSingletonScope();
            Bind<IBacNetSetupCoordinator>().To<BacNetSetupCoordinator>().InSingletonScope();
            Bind<IFireModeCoordinator>().To<FireModeCoordinator>().InSingletonScope();
            Bind<IApplySetupCoordinator>().To<ApplySetupCoordinator>().InSingletonScope();

            // Convention scan: every class in this assembly that implements IPageDescriptor is
            // bound to all its interfaces as a singleton. Adding a new descriptor class to the
            // assembly registers it without editing this module.
            Kernel.Bind(x => x
                .FromThisAssembly()
                .SelectAllClasses()
                .InheritedFrom<IPageDescriptor>()
                .BindAllInterfaces()
                .Configure(b => b.InSingletonScope()));

            Bind<IIoParameterContentModelHelper>().To<IoParameterContentModelHelper>().InSingletonScope();
            Bind<IContentRepository>().To<ContentRepository>().InSingletonScope();

            // This module's only ISettingsInitializer; being a singleton, its Apply always works
            // with the same coordinator and functions instances.
            Bind<ISettingsInitializer>().To<HandOffAutoSettingsInitializer>().InSingletonScope();

            Bind<IDriveResetServiceFunctions>().To<DriveResetServiceFunctions>().InSingletonScope();
            Bind<IEncoderModelFunctions>().To<EncoderModelFunctions>().InSingletonScope();
            Bind<IEncoderSetupHelperFunction>().To<EncoderSetupHelperFunction>().InSingletonScope();
            Bind<IHandOffAutoFunctions>().To<HandOffAutoFunctions>().InSingletonScope();
        }
        #endregion
    }
}
