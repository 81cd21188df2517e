/*
 * Represents one tab: it holds the tab's page order, builds the tab's page view model through the
 * factory, and takes its title and subtitle from the tab title service. Initialize should run
 * before ContentViewModel is first read, because the factory builds from TabPageOrder, which is
 * left at its default value until then. A second Initialize call changes nothing. Setting
 * IsSelected always tells bindings to re-read ContentViewModel, which builds a new page after
 * ClearContentViewModel.
 */
using System.ComponentModel;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Factories.PageViewModel;
using RENLEZA.Aoi.Services.ContextHelpService;
using RENLEZA.Aoi.Services.TabTitleService;

namespace RENLEZA.Aoi.ViewModels
{
    public sealed class AoiTabItemViewModel : BindableBase
    {
        private readonly IPageViewModelFactory _pageViewModelFactory;
        private readonly ITabTitleService _tabTitleService;

        private PageViewModelBase _contentViewModel;
        private bool _isSelected;

        /// <summary>
        /// Makes Initialize run at most once, so the page order and the title service's setup are
        /// never replaced after the first call.
        /// </summary>
        private bool _initialized;

        public AoiTabItemViewModel( IPageViewModelFactory pageViewModelFactory,
                                    ITabTitleService tabTitleService,
                                    IContextHelpService contextHelpService )
        {
            _pageViewModelFactory = pageViewModelFactory;
            _tabTitleService = tabTitleService;
            ContextHelpService = contextHelpService;

            // Only SubTitle changes are passed on to bindings, as the handler below shows; Title
            // is read but never announced.
            _tabTitleService.PropertyChanged += TabTitleServiceOnPropertyChanged;
        }

        public void Initialize(PageOrder pageOrder)
        {
            if (_initialized)
            {
                return;
            }

            TabPageOrder = pageOrder;
            _tabTitleService.Initialize(pageOrder);

            _initialized = true;
        }

        public PageViewModelBase ContentViewModel
        {
            // Built on the first read and then cached; after ClearContentViewModel the next read
            // builds a new instance.
            get { return _contentViewModel ?? (_contentViewModel = ModelFactoryCreateModel()); }
        }

        public PageOrder TabPageOrder { get; private set; }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            
            set
            {
                SetProperty(ref _isSelected, value, "IsSelected");
                // Raised even when SetProperty found the value unchanged, so any assignment makes
                // bindings re-read ContentViewModel and rebuild it if it was cleared.
                RaisePropertyChanged("ContentViewModel");
            }
        }

        public string Title
        {
            get { return _tabTitleService.Title; }
        }

        public string SubTitle
        {
            get { return _tabTitleService.SubTitle; }
        }

        public void ClearContentViewModel()
        {
            // Raises no notification, so bound views keep the old page until ContentViewModel is
            // announced again, for example by setting IsSelected.
            _contentViewModel = null;
        }

        public IContextHelpService ContextHelpService { get; }

        private PageViewModelBase ModelFactoryCreateModel()
        {
            return _pageViewModelFactory.BuildViewModel(TabPageOrder);
        }

        private void TabTitleServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITabTitleService.SubTitle))
            {
                RaisePropertyChanged("SubTitle");
            }
        }
    }
}
