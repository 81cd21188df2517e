/*
 * Routes the five S100 pages in PageOrder to auto-factory methods named for pages rather than
 * setups: Welcome, Motor, Control, Speed and Summary. Any other page throws.
 */
namespace RENLEZA.Aoi.Factories.PageViewModel.S100
{
    using System;
    using Enums;
    using ViewModels;

    public class PageViewModelFactory : IPageViewModelFactory
    {
        /// <summary>
        /// The only dependency; each case delegates to it.
        /// </summary>
        private readonly IPageViewModelAutoFactory _pageViewModelAutoFactory;

        public PageViewModelFactory(IPageViewModelAutoFactory pageViewModelAutoFactory)
        {
            _pageViewModelAutoFactory = pageViewModelAutoFactory;
        }

        public PageViewModelBase BuildViewModel(PageOrder pageOrder)
        {
            switch (pageOrder)
            {
                // Welcome is handled only by this factory.
                case PageOrder.Welcome:
                    return _pageViewModelAutoFactory.CreateWelcomePageViewModel();
                case PageOrder.Motor:
                    return _pageViewModelAutoFactory.CreateMotorPageViewModel();
                case PageOrder.Control:
                    return _pageViewModelAutoFactory.CreateControlPageViewModel();
                case PageOrder.Speed:
                    return _pageViewModelAutoFactory.CreateSpeedPageViewModel();
                case PageOrder.Summary:
                    return _pageViewModelAutoFactory.CreateSummaryPageViewModel();
                // A page such as Encoder throws ArgumentOutOfRangeException carrying the value.
                default:
                    throw new ArgumentOutOfRangeException(nameof(pageOrder), pageOrder, null);
            }
        }
    }
}
