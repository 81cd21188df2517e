/*
 * Registers the tuning tool's view model, services and page descriptors; because each view builds
 * its own kernel, singleton scope here means one instance per open view.
 */
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using FenveZa.GuidedSetup.Tuning.Services;
using Ninject.Extensions.Conventions;
using Ninject.Extensions.NamedScope;
using Ninject.Modules;

namespace FenveZa.GuidedSetup.Tuning.Ninject
{
    public class TuningModules : NinjectModule
    {
        public override void Load()
        {
            // Per file ViewModel
            this.Bind<TuningViewModel>().To<TuningViewModel>()
                .InSingletonScope();

            //Per tab services
            this.Bind<ITabTitleService>().To<TabTitleService>()
                .InParentScope();

            this.Bind<IContextHelpService>().To<ContextHelpService>()
                .InSingletonScope();


            // Convention binding: every class in this assembly implementing IPageDescriptor is
            // bound as a singleton under all of its interfaces.
            Kernel.Bind(x => x.FromThisAssembly().SelectAllClasses().InheritedFrom<IPageDescriptor>()
                .BindAllInterfaces().Configure(b => b.InSingletonScope()));
        }
    }
}
