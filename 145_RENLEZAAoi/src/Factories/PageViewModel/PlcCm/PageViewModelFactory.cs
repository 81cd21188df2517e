/*
 * Routes the 21 PlcCm pages in PageOrder to their matching auto-factory methods, from hardware
 * selection through mechanics, limits, cyclic data, units and homing to the summary. Nothing is
 * cached: each call returns whatever the auto factory gives. Any page outside the switch, such as
 * PumpingMode, throws ArgumentOutOfRangeException.
 */
namespace RENLEZA.Aoi.Factories.PageViewModel.PlcCm
{
    using System;
    using Enums;
    using ViewModels;

    public sealed class PageViewModelFactory : IPageViewModelFactory
    {
        /// <summary>
        /// The only dependency; every case delegates to it.
        /// </summary>
        private readonly IPageViewModelAutoFactory _pageViewModelAutoFactory;

        public PageViewModelFactory(IPageViewModelAutoFactory pageViewModelAutoFactory)
        {
            _pageViewModelAutoFactory = pageViewModelAutoFactory;
        }

        /// <summary>
        /// pageOrder must be one of the listed cases.
        /// </summary>
        public PageViewModelBase BuildViewModel(PageOrder pageOrder)
        {
            switch (pageOrder)
            {
                // HardwareSelection appears in no other page factory's switch.
                case PageOrder.HardwareSelection:
                    return _pageViewModelAutoFactory.CreateHardwareSelectionViewModel();
                case PageOrder.Motor:
                    return _pageViewModelAutoFactory.CreateMotorSetupViewModel();
                case PageOrder.OptionModule:
                    return _pageViewModelAutoFactory.CreateOptionModuleSetupViewModel();
                case PageOrder.Encoder:
                    return _pageViewModelAutoFactory.CreateEncoderSetupViewModel();
                case PageOrder.Frequency:
                    return _pageViewModelAutoFactory.CreateFrequencySetupViewModel();
                case PageOrder.Rpm:
                    return _pageViewModelAutoFactory.CreateRpmSetupViewModel();
                // Each mechanical transmission page, such as gearbox, belt and pulley, ball screw,
                // rack and pinion, worm drive and conveyor, maps to its own auto-factory method.
                case PageOrder.GearboxRatio:
                    return _pageViewModelAutoFactory.CreateGearboxRatioViewModel();
                case PageOrder.BeltAndPulley:
                    return _pageViewModelAutoFactory.CreateBeltAndPulleySetupViewModel();
                case PageOrder.BallScrewLinearSlide:
                    return _pageViewModelAutoFactory.CreateBallScrewLinearSlideSetupViewModel();
                case PageOrder.RackAndPinion:
                    return _pageViewModelAutoFactory.CreateRackAndPinionSetupViewModel();
                case PageOrder.WormDrive:
                    return _pageViewModelAutoFactory.CreateWormDriveSetupViewModel();
                case PageOrder.Conveyor:
                    return _pageViewModelAutoFactory.CreateConveyorSetupViewModel();
                case PageOrder.HardLimits:
                    return _pageViewModelAutoFactory.CreateHardLimitsSetupViewModel();
                // MechanicalBrake maps to the brake control setup view model.
                case PageOrder.MechanicalBrake:
                    return _pageViewModelAutoFactory.CreateMechanicalBrakeControlSetupViewModel();
                // Cyclic data inputs and outputs are separate pages with separate view models.
                case PageOrder.CyclicDataInputs:
                    return _pageViewModelAutoFactory.CreateCyclicDataInputsViewModel();
                case PageOrder.CyclicDataOutputs:
                    return _pageViewModelAutoFactory.CreateCyclicDataOutputsViewModel();
                case PageOrder.Units:
                    return _pageViewModelAutoFactory.CreateUnitsSetupViewModel();
                case PageOrder.Egb:
                    return _pageViewModelAutoFactory.CreateEgbSetupViewModel();
                case PageOrder.Rtmoe:
                    return _pageViewModelAutoFactory.CreateRtmoeSetupViewModel();
                case PageOrder.Homing:
                    return _pageViewModelAutoFactory.CreateHomingSetupViewModel();
                case PageOrder.Summary:
                    return _pageViewModelAutoFactory.CreateSummaryViewModel();
                // PumpingMode or Welcome, for example, land here and throw, with the value
                // included.
                default:
                    throw new ArgumentOutOfRangeException(nameof(pageOrder), pageOrder, null);
            }
        }
    }
}
