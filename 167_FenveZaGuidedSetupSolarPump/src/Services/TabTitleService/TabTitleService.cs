using System.ComponentModel;
using System.Globalization;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using FenveZa.GuidedSetup.SolarPump.Properties;

namespace FenveZa.GuidedSetup.SolarPump.Services.TabTitleService
{
    /// <summary>
    /// Tab title from the resource "AoiViewTab" + the page identifier (AoiViewTabCascade, ...).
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

        public string SubTitle => string.Empty;

        public void Initialize(IPageDescriptor pageDescriptor)
        {
            _pageDescriptor = pageDescriptor;
        }
    }
}
