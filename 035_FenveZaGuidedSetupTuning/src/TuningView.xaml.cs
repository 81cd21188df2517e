/*
 * Code-behind for the tuning tool window: when the host initialises the view it builds a kernel,
 * resolves the main view model and binds it, and when the view closes it disposes that kernel.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Services.TabNavigationService;
using FenveZa.GuidedSetup.Tuning.Ninject;
using Ninject;

namespace FenveZa.GuidedSetup.Tuning
{
    /// <summary>
    /// Interaction logic for TuningView.xaml
    /// </summary>
    public partial class TuningView : IConnectView
    {
        private readonly Bootstrapper _bootstrapper = new Bootstrapper();
        private ITabNavigationService _tabNavigationService;

        public TuningView()
        {
            this.InitializeComponent();
        }

        /// <inheritdoc />
        public override void OnViewInitialised()
        {
            // The kernel must exist before InitialiseImp resolves anything from it.
            this._bootstrapper.Initialize(this);
            this.InitialiseImp();
        }

        /// <inheritdoc />
        public override void OnViewClosed()
        {
            base.OnViewClosed();
            // Base handling runs first; disposing the kernel also releases the singletons it
            // created.
            this._bootstrapper?.Dispose();
        }

        private void InitialiseImp()
        {
            this._tabNavigationService = this._bootstrapper.Kernel.Get<ITabNavigationService>();
            var viewModel = this._bootstrapper.Kernel.Get<TuningViewModel>();
            // Initialised before it becomes the DataContext, so bindings never read tabs from an
            // uninitialised view model.
            viewModel.Initialize();
            this.DataContext = viewModel;
            this._tabNavigationService.SetTabVisibility();
        }
    }
}
