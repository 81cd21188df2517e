/*
 * Routes the eight H300 pages in PageOrder to their auto-factory methods, including Bacnet and
 * FireMode, which the F600 factory does not list; any other page throws
 * ArgumentOutOfRangeException.
 */
namespace RENLEZA.Aoi.Factories.PageViewModel.H300
{
    using System;
    using Enums;
    using ViewModels;

    /// <summary>
    /// The page view model factory.
    /// </summary>
    public sealed class PageViewModelFactory : IPageViewModelFactory
    {
        /// <summary>
        /// Source of every page view model; this class holds no other state.
        /// </summary>
        private readonly IPageViewModelAutoFactory _pageViewModelAutoFactory;

        /// <summary>
        /// Initializes a new instance of <see cref="PageViewModelFactory"/>
        /// </summary>
        public PageViewModelFactory(IPageViewModelAutoFactory pageViewModelAutoFactory)
        {
            _pageViewModelAutoFactory = pageViewModelAutoFactory;
        }

        /// <inheritdoc />
        public PageViewModelBase BuildViewModel(PageOrder pageOrder)
        {
            // Encoder is not listed, so PageOrder.Encoder reaches the default case and throws
            // here, even though the F600 and PlcCm factories handle it.
            switch (pageOrder)
            {
                case PageOrder.PumpingMode:
                    return _pageViewModelAutoFactory.CreatePumpingModeSetupViewModel();
                case PageOrder.Motor:
                    return _pageViewModelAutoFactory.CreateMotorSetupViewModel();
                case PageOrder.OptionModule:
                    return _pageViewModelAutoFactory.CreateOptionModuleSetupViewModel();
                case PageOrder.HandOffAuto:
                    return _pageViewModelAutoFactory.CreateHandOffAutoSetupViewModel();
                case PageOrder.Pid:
                    return _pageViewModelAutoFactory.CreatePidSetupViewModel();
                case PageOrder.Bacnet:
                    return _pageViewModelAutoFactory.CreateBacnetSetupViewModel();
                case PageOrder.FireMode:
                    return _pageViewModelAutoFactory.CreateFireModeSetupViewModel();
                case PageOrder.Summary:
                    return _pageViewModelAutoFactory.CreateSummaryViewModel();
                // The exception carries the parameter name and the rejected value.
                default:
                    throw new ArgumentOutOfRangeException(nameof(pageOrder), pageOrder, null);
            }
        }
    }
}
