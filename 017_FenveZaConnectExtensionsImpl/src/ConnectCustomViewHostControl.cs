using FenveZa.ActivityShell.Application;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Application.Settings;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions.Settings;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using FenveZa.Connect.Extensions.Impl.Properties;
using FenveZa.Virgo.Common.DriveControls.Common;

namespace FenveZa.Connect.Extensions.Impl
{
    /// <summary>
    /// la vue personnalisée qui contiendra l'objet de vue de l'API connect. Cette vue devra jouer le rôle d'hôte pour
    /// l'objet dynaxmique injecté par le tiers pour afficher les données. Lorsque la vue est chargée, elle devra faire
    /// appel au vues de l'API connect pour initialiser et afficher la vue.
    /// </summary>
    /// <remarks>
    /// Cette classe est un wrapper de <see cref="IConnectViewHost"/> afin de ne pas exposer l'API Connect à la vue
    /// </remarks>
    internal class ConnectCustomViewHostControl : UserControl, IDeviceView, ISelectionProvider
    {
        #region Fields
        private IConnectViewHost _view = null;
        private ConnectCustomViewPanel _panel = null;
        #endregion

        #region Properties

        private ISelectionProvider ViewSelectionProvider => _view as ISelectionProvider;

        #endregion Properties

        #region Constructor
        /// <summary>
        /// Constructeur prenant en paramètre l'objet à afficher dans la vue, ainsi que les informations de cet objet
        /// </summary>
        /// <param name="child"> Objet dynamique à afficher </param>
        /// <param name="info"></param>
        public ConnectCustomViewHostControl(object child, IViewInfo info)
        {
            // WinForms controls must be wrapped in a WindowsFormsHost to appear in WPF content.
            // Any other child is used directly as WPF content.
            if (child is System.Windows.Forms.UserControl )
            {
                // Add is UserControl control to a WindowsFormsHost.
                System.Windows.Forms.UserControl winFormsControl = (System.Windows.Forms.UserControl)child;

                // Fix de DRIV-135
                // Création d'un host avec notification lors du dimensionnement de l'hôte pour l'envoi de l'information aux contrôles enfants
                var windowsFormsHost = new SelfClippingWindowsFormsHost {Child = winFormsControl};

                // Déplacement du switch du contenu dans le constructeur plutôt que dans le support de la méthode
                // appelée à l'ouverture de la vue par le hôte d'extension afin d'éviter l'apparition de l'erreur de
                // thread lors du switch. Lorsque moins d'informations sont injectées dans le constructeur, le switch a
                // lieu au support du onload, ce qui génère un changement de context (de threads). Ce changement de
                // thread n'est pas souhaitable compte tenu des opérations sur l'interface winform.
                Content = windowsFormsHost;
            }
            else
            {
                Content = child;
            }

            // The title is taken once from the view info, and TitleChanged is never raised here.
            Title = info.Text;

            // pour notre cas, nous devons répondre à l'interface IConnectViewHost car nous savons que child l'implémentera
            _view = child as IConnectViewHost;
        }

        #endregion Constructor

        #region Custom view interface members
        /// <summary>
        /// Cette méthode devra s'occuper d'initialiser la vue de l'API Connect
        /// </summary>
        public void Initialise()
        {
            // The side panel is created only for views that provide panel content, and it is shown
            // when the view is activated.
            if (_view is IConnectViewPanelProvider)
            {
                _panel = IoC.GetInstance<ConnectCustomViewPanel>();
            }

            IsInitialised = true;
        }

        /// <inheritdoc/> 
        public bool IsOpenFor(object associatedObject, IDictionary<string, object> arguments)
        {
            if (_view is ConnectViewUserControlBase)
            {
                ((ConnectViewUserControlBase)_view).IsOpenFor(associatedObject, arguments);
            }

            // The result depends only on the associated object. The extension's own IsOpenFor
            // answer is ignored.
            return AssociatedObject == associatedObject;
        }
        #endregion

        #region Implementation ISelectionProvider

        /// <summary>
        /// L'activité sur la vue est à jour. Contrairement aux vues CSM, elle n'a pas de
        /// code Xaml liant <see cref="ISelectionProvider"/> de la vue au <see cref="IViewWidgetHost"/> hôte.
        /// Nous allons propager les modifications à l'hôte du widget par le biais des mêmes actions
        /// que la vue elle-même, en répercutant les évènements "SelectionChanging" et "SelectionChanged"
        /// </summary>
        /// <param name="sender">
        /// Source de notification de modification, normalement la vue "child", mais on ne cherche pas à le vérifier.
        /// </param>
        /// <param name="args">
        /// Objet Event Args décrivant la modification
        /// </param>
        private void OnViewSelectionChanged(object sender, SelectionChangedArgs args)
        {
            SelectionChanged?.Invoke(sender, new SelectionChangedArgs(ViewSelectionProvider));
        }

        /// <summary>
        /// L'activité sur la vue va changer. Contrairement aux vues CSM, elle n'a pas de
        /// code Xaml liant <see cref="ISelectionProvider"/> de la vue au <see cref="IViewWidgetHost"/> hôte.
        /// Nous allons propager les modifications à l'hôte du widget par le biais des mêmes actions
        /// que la vue elle-même, en répercutant les évènements "SelectionChanging" et "SelectionChanged"
        /// </summary>
        /// <param name="sender">
        /// Source de notification de modification, normalement la vue "child", mais on ne cherche pas à le vérifier.
        /// </param>
        /// <param name="args">
        /// Objet Event Args décrivant la modification
        /// </param>
        private void OnViewSelectionChanging(object sender, SelectionChangingArgs args)
        {
            // Only runs while subscribed, which means ViewSelectionProvider is not null. The event
            // arguments are built from the view's current selections.
            SelectionChanging?.Invoke(sender, new SelectionChangingArgs(ViewSelectionProvider, ViewSelectionProvider.CurrentSelections));
        }

        /// <summary>
        /// Efface la sélection de la vue
        /// </summary>
        public void Clear()
        {
            ViewSelectionProvider?.Clear();
        }

        /// <summary>
        /// The current selected item.
        /// </summary>
        public object CurrentSelection
        {
            // A view without its own selection provider reports the associated object as the
            // selection, and reports SelectionCount as 1.
            get => ViewSelectionProvider != null ? ViewSelectionProvider.CurrentSelection : AssociatedObject;
            set
            {
                if (ViewSelectionProvider != null)
                {
                    ViewSelectionProvider.CurrentSelection = value;
                }
            }
        }

        /// <summary>
        /// The current list of selected items.
        /// </summary>
        public object[] CurrentSelections
        {
            get => ViewSelectionProvider != null ? ViewSelectionProvider.CurrentSelections : new object[] { AssociatedObject };
            set
            {
                if (ViewSelectionProvider != null)
                {
                    ViewSelectionProvider.CurrentSelections = value;
                }
            }
        }

        /// <summary>
        /// Check if anything has been selected.
        /// </summary>
        public int SelectionCount => ViewSelectionProvider?.SelectionCount ?? 1;

        /// <summary>
        /// Event raised before the selection changes.
        /// </summary>
        public event SelectionChangingHandler SelectionChanging;

        /// <summary>
        /// Event raised after the selection changes.
        /// </summary>
        public event SelectionChangedHandler SelectionChanged;

        #endregion Implementation ISelectionProvider
        #region Propriétés de IView

        #region Title

        /// <summary>
        /// Gets the title displayed within the docking handle and the tab title. Passed from the provider at construction.
        /// </summary>
        public string Title { get; private set; }
        #endregion Title
        #region UniqueId

        /// <summary>
        /// Unique reference for this control.
        /// </summary>
        public Guid UniqueId { get; set; }
        #endregion UniqueId
        #region AssociatedObject
        #region Summary

        /// <summary>
        /// Gets or sets the Associated Object.
        /// {get;set;}
        /// </summary>
        /// <remarks>
        /// See <see cref="AssociatedObject"/> for more information.
        /// </remarks>
        /// <seealso cref="AssociatedObject"/>
        #endregion Summary

        public object AssociatedObject
        {
            get;
            set;
        }
        #endregion AssociatedObject
        #region IsInitialised

        /// <summary>
        /// Gets the IsInitialised.
        /// {get;private set;}
        /// </summary>
        /// <remarks>
        /// See <see cref="IsInitialised"/> for more information.
        /// </remarks>
        /// <seealso cref="IsInitialised"/>
        public bool IsInitialised
        {
            get;
            private set;
        }
        #endregion IsInitialised
        #region ViewInfo
        #region Summary

        /// <summary>
        /// Gets or sets the Info.
        /// {get;set;}
        /// </summary>
        /// <remarks>
        /// See <see cref="ViewInfo"/> for more information.
        /// </remarks>
        /// <seealso cref="ViewInfo"/>
        #endregion Summary

        public IViewInfo ViewInfo
        {
            get;
            set;
        }
        #endregion ViewInfo
        #endregion Propriétés de IView

        #region Events

        /// <inheritdoc/>
        public event EventHandler TitleChanged; 
        #endregion events

        #region Events observées depuis IDeviceView

        /// <inheritdoc/> 
        public IDevice ViewDevice { get; set; }

        /// <inheritdoc/> 
        public virtual ObservableCollection<IParameter> ViewParameters => _view?.Parameters; 

        /// <inheritdoc/> 
        public IDictionary<string, object> Arguments { get; set; }

        #endregion Events observées depuis IDeviceView

        #region Events observées depuis IViewEvents

        /// <inheritdoc/>
        public virtual void OnViewActivated()
        {
            _view?.OnViewActivated();

            if (_view is IConnectViewPanelProvider customViewContext && _panel != null)
            {
                _panel.Title = _view.ViewDescriptor.Title;
                _panel.Content = customViewContext.PanelContent;
                _panel.Open();
            }

            // Il faut savoir la vue active, car l'extension de la vue peut changer l'objet associé à la vue dès qu'elle
            // a le focus. Cet objet associé doit être défini avant que l'attachement aux signaux de changement de focus
            // de la vue ne soit effectué au risque d'avoir un comportement non désiré - erreur d'association de l'objet.
            if (ViewSelectionProvider != null)
            {
                // Subscriptions are added on activation and removed on deactivation. An unbalanced
                // activation would subscribe the same handlers twice and forward events twice.
                ViewSelectionProvider.SelectionChanging += OnViewSelectionChanging;
                ViewSelectionProvider.SelectionChanged += OnViewSelectionChanged;
            }
        }

        /// <inheritdoc/>
        public virtual void OnViewDeactivated()
        {
            _view?.OnViewDeactivated();

            if (_view is IConnectViewPanelProvider)
            {
                _panel?.Close();
            }

            if (ViewSelectionProvider != null)
            {
                ViewSelectionProvider.SelectionChanging -= OnViewSelectionChanging;
                ViewSelectionProvider.SelectionChanged -= OnViewSelectionChanged;
            }
        }

        /// <inheritdoc/>
        public virtual void OnViewClosing(ViewClosingEventArgs args)
        {
            if (_view != null)
            {
                // When the extension returns false, the close is vetoed.
                if (!_view.OnViewClosing((ViewClosingReason)args.Reason))
                {
                    args.Cancel = true;
                }
            }
        }

        /// <inheritdoc/>
        public virtual void OnViewClosed()
        {
            if (_view != null)
            {
                _view.OnViewClosed();
                if (_view is IConnectViewPanelProvider && _panel != null)
                {
                    _panel.Close();
                }
            }
        }

        /// <inheritdoc/>
        public virtual void OnModeChange(IEnum newMode)
        {
        }

        /// <inheritdoc/> 
        public virtual void OnRegionChange(FenveZa.Parameters.IEnum newRegion)
        {
        }

        /// <inheritdoc/>
        public virtual void OnSlotModuleChange(int slotNumber)
        {
        }

        /// <inheritdoc/>
        public void OnOnlineStateChanged(bool isOnline)
        {
        }
        #endregion Events observées depuis IViewEvents

        /// <inheritdoc /> 
        public bool OpenView(string viewIdentifier, object context, IDictionary<string, object> args = null)
        {
            // On repasse au workspace actif pour pouvoir ouvrir les vues natives.
            var activeWorkspace = IoC.TryGetInstance<IGlobalWorkspaceManager>()?.ActiveWorkspace;
            if (activeWorkspace != null)
            {
                // Le device transmis par l'hôte d'extension est un IConnectDevice à convertir
                if (context is IConnectDevice connectDevice)
                {
                    // The host only knows the device underneath, so an extension's wrapper device
                    // is unwrapped before the view is opened.
                    context = connectDevice.UnderlyingDevice;
                }
                return activeWorkspace.OpenView(viewIdentifier, context, args);
            }
            // Without an active workspace no native view can be opened, so false is returned.
            return false;
        }
    }
}
