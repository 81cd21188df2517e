/*
 * Maps each F600 setup page in PageOrder to the view model built by the matching auto-factory
 * method. The switch is the only routing: 16 pages are handled, and any other PageOrder, such as
 * Bacnet or Welcome, throws ArgumentOutOfRangeException.
 */
namespace RENLEZA.Aoi.Factories.PageViewModel.F600
{
    using System;
    using Enums;
    using ViewModels;

    public sealed class PageViewModelFactory : IPageViewModelFactory
    {
        /// <summary>
        /// Builds every page view model; this class only chooses which of its methods to call.
        /// </summary>
        private readonly IPageViewModelAutoFactory _pageViewModelAutoFactory;

        public PageViewModelFactory(IPageViewModelAutoFactory pageViewModelAutoFactory)
        {
            _pageViewModelAutoFactory = pageViewModelAutoFactory;
        }

        /// <summary>
        /// Each call asks the auto factory again and keeps nothing that it returns.
        /// </summary>
        public PageViewModelBase BuildViewModel(PageOrder pageOrder)
        {
            switch (pageOrder)
            {
                case PageOrder.PumpingMode:
                    return _pageViewModelAutoFactory.CreatePumpingModeSetupViewModel();
                case PageOrder.Motor:
                    return _pageViewModelAutoFactory.CreateMotorSetupViewModel();
                case PageOrder.OptionModule:
                    return _pageViewModelAutoFactory.CreateOptionModuleSetupViewModel();
                case PageOrder.Encoder:
                    return _pageViewModelAutoFactory.CreateEncoderSetupViewModel();
                case PageOrder.VolumeAndFlow:
                    return _pageViewModelAutoFactory.CreateVolumeAndFlowSetupViewModel();
                case PageOrder.HandOffAuto:
                    return _pageViewModelAutoFactory.CreateHandOffAutoSetupViewModel();
                case PageOrder.Pid:
                    return _pageViewModelAutoFactory.CreatePidSetupViewModel();
                // PidThresholds is served by the auto factory's PID limits view model.
                case PageOrder.PidThresholds:
                    return _pageViewModelAutoFactory.CreatePidLimitsSetupViewModel();
                case PageOrder.StartStop:
                    return _pageViewModelAutoFactory.CreateStartStopSetupViewModel();
                case PageOrder.NoFlow:
                    return _pageViewModelAutoFactory.CreateNoFlowSetupViewModel();
                case PageOrder.DryWell:
                    return _pageViewModelAutoFactory.CreateDryWellViewModel();
                case PageOrder.FlowCompensation:
                    return _pageViewModelAutoFactory.CreateFlowCompensationViewModel();
                case PageOrder.PumpClean:
                    return _pageViewModelAutoFactory.CreatePumpCleanViewModel();
                case PageOrder.Cascade:
                    return _pageViewModelAutoFactory.CreateCascadeViewModel();
                case PageOrder.MultiLeader:
                    return _pageViewModelAutoFactory.CreateMultiLeaderViewModel();
                case PageOrder.Summary:
                    return _pageViewModelAutoFactory.CreateSummaryViewModel();
                // An unlisted page throws with its value attached; PageOrder.Frequency, for
                // example, is handled by the PlcCm factory but not by this one.
                default:
                    throw new ArgumentOutOfRangeException(nameof(pageOrder), pageOrder, null);
            }
        }
    }
}
