/*
 * Supplies a tab's title from localized resources using the page identifier; the subtitle is
 * always empty.
 */
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using FenveZa.GuidedSetup.Tuning.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.Tuning.Services
{
    public class TabTitleService : BindableBase, ITabTitleService
    {
        private IPageDescriptor _pageDescriptor;

        /// <summary>
        /// Initialize must run first, otherwise this throws on the null descriptor; identifier
        /// Autotune gives key AoiViewTabAutotune.
        /// </summary>
        public string Title => Resources.ResourceManager.GetString($"AoiViewTab{this._pageDescriptor.Identifier}");
        public string SubTitle => string.Empty;

        public void Initialize(IPageDescriptor pageDescriptor)
        {
            this._pageDescriptor = pageDescriptor;
        }
    }
}
