/*
 * Backs one tab of a guided page set. It holds a page descriptor, takes that descriptor's view
 * model as the tab content and caches it, and passes on the title and subtitle of a title service.
 * The title service is subscribed to in the constructor and is given the descriptor in Initialize,
 * which does its work only once per instance.
 */
using System.ComponentModel;

using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.Shared.ViewModels
{
    public sealed class AoiTabItemViewModel : BindableBase
    {
        private readonly ITabTitleService _tabTitleService;
        private PageViewModelBase _contentViewModel;
        private bool _isSelected;
        /// <summary>
        /// Guards Initialize, so a second call keeps the first descriptor and does not initialize
        /// the title service again.
        /// </summary>
        private bool _initialized;

        public AoiTabItemViewModel(ITabTitleService tabTitleService, IContextHelpService contextHelpService)
        {
            _tabTitleService = tabTitleService;
            ContextHelpService = contextHelpService;
            _tabTitleService.PropertyChanged += TabTitleServiceOnPropertyChanged;
        }

        public void Initialize(IPageDescriptor pageDescriptor)
        {
            if (_initialized)
            {
                return;
            }

            TabPageOrder = pageDescriptor;
            _tabTitleService.Initialize(pageDescriptor);
            
            _initialized = true;
        }

        /// <summary>
        /// Cached on the first read that finds a view model. While TabPageOrder or its ViewModel is
        /// null the field stays null, so the next read tries again. After ClearContentViewModel,
        /// the next read fetches TabPageOrder.ViewModel afresh.
        /// </summary>
        public PageViewModelBase ContentViewModel => _contentViewModel ?? (_contentViewModel = TabPageOrder?.ViewModel);

        public IPageDescriptor TabPageOrder { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                SetProperty(ref _isSelected, value);

                // Needed to update IsActive correctly.
                RaisePropertyChanged(nameof(ContentViewModel));
            }
        }

        public string Title => _tabTitleService.Title;

        public string SubTitle => _tabTitleService.SubTitle;

        public void ClearContentViewModel()
        {
            _contentViewModel = null;
        }

        public IContextHelpService ContextHelpService { get; }

        private void TabTitleServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SubTitle changes are passed on. A Title change reported by the service raises
            // nothing here.
            if (e.PropertyName == nameof(ITabTitleService.SubTitle))
            {
                RaisePropertyChanged(nameof(SubTitle));
            }
        }
    }
}
