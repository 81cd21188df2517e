/*
 * Declares a factory that builds the page view model for a given page order.
 */
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Factories.PageViewModel
{
    public interface IPageViewModelFactory {
        PageViewModelBase BuildViewModel(PageOrder pageOrder);
    }
}
