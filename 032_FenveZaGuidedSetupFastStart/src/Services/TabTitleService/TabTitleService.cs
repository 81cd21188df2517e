using System.ComponentModel;
using System.Globalization;
using FenveZa.GuidedSetup.FastStart.Properties;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;

namespace FenveZa.GuidedSetup.FastStart.Services.TabTitleService
{
    /// <summary>
    /// Tab title from the resource "AoiViewTab" + the page identifier (AoiViewTabWelcome, ...).
    /// </summary>
    public class TabTitleService : ITabTitleService
    {
        private IPageDescriptor _pageDescriptor;

        /// <summary>
        /// Never raised: neither property changes after Initialize.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public string Title => Resources.ResourceManager.GetString(
            string.Format(CultureInfo.InvariantCulture, "AoiViewTab{0}", _pageDescriptor?.Identifier), Resources.Culture);

        /// <summary>
        /// No page shows a subtitle.
        /// </summary>
        public string SubTitle => string.Empty;

        public void Initialize(IPageDescriptor pageDescriptor)
        {
            _pageDescriptor = pageDescriptor;
        }
    }
}
