/*
 * Gives a tab a resource-based title built from the page name and a subtitle that is always empty.
 * Initialize only records the page. The PropertyChanged event is declared, but this class does not
 * raise it.
 */
namespace RENLEZA.Aoi.Services.TabTitleService.S100
{
    using System.ComponentModel;
    using System.Globalization;
    using Enums;

    /// <summary>
    /// Service class for Tab Title service
    /// </summary>
    public class TabTitleServiceS100 : ITabTitleService
    {
        /// <summary>
        /// Null before Initialize, in which case Title looks up the key "AoiViewTab" alone.
        /// </summary>
        private PageOrder? _pageOrder;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get
            {
                return Properties.Resources.ResourceManager.GetString(string.Format(CultureInfo.InvariantCulture, $"AoiViewTab{_pageOrder}"));
            }
        }

        public string SubTitle
        {
            get
            {
                return string.Empty;
            }
        }

        public void Initialize(PageOrder pageOrder)
        {
            _pageOrder = pageOrder;
        }
    }
}
