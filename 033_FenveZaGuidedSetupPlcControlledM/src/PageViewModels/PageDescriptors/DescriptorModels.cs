using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using Ninject;
using System;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents Hardware selection page descriptor.
    /// Regardless of system mode this page will always be available.
    /// </summary>
    /// <seealso cref="IPageDescriptor" />
    public class HardwareSelectionPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy delays creating the view model until ViewModel is first read, and then hands back
        /// that same instance every time.
        /// </summary>
        private readonly Lazy<HardwareSelectionPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareSelectionPageDescriptor"/> class.
        /// </summary>
        public HardwareSelectionPageDescriptor(Lazy<HardwareSelectionPageViewModel> lazy)
        {
            // IsPageApplicable below always returns true, so this page applies for every control
            // and machine type.
            _lazy = lazy;
        }

        /// <inheritdoc />
        public string Identifier => "HardwareSelection";

        /// <inheritdoc />
        public int Index => int.MinValue;

        /// <inheritdoc />
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <inheritdoc />
        public bool IsPageApplicable()
        {
            // Application behavior can be controlled through this method.

            return true;
        }
    }

    /// <summary>
    /// Represents Motor page descriptor.
    /// Regardless of system mode this page will always be available.
    /// </summary>
    /// <seealso cref="IPageDescriptor" />
    public class MotorPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Despite its name, this holds the Ninject kernel, not a Lazy. Every read of ViewModel
        /// asks the kernel again. TryGet returns null when the view model cannot be resolved, and
        /// whether the same instance comes back depends on how it is bound.
        /// </summary>
        private readonly IKernel _lazy;
        /// <summary>
        /// Initializes a new instance of the <see cref="MotorPageDescriptor"/> class.
        /// </summary>
        public MotorPageDescriptor(IKernel lazy)
        {
            _lazy = lazy;
        }

        /// <inheritdoc />
        public string Identifier => "Motor";

        /// <inheritdoc />
        public int Index => 10;

        /// <inheritdoc />
        public PageViewModelBase ViewModel => _lazy?.TryGet<MotorPageViewModel>();

        /// <inheritdoc />
        public bool IsPageApplicable()
        {
            // Application behavior can be controlled through this method.

            return true;
        }
    }

    /// <summary>
    /// Represents Option module page descriptor.
    /// Regardless of system mode this page will always be available.
    /// </summary>
    /// <seealso cref="IPageDescriptor" />
    public class OptionModulePageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Always applicable. It resolves the view model that includes primary selection, not a
        /// plain option module view model.
        /// </summary>
        private readonly Lazy<OptionModuleWithPrimarySelectionPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionModulePageDescriptor"/> class.
        /// </summary>
        public OptionModulePageDescriptor(Lazy<OptionModuleWithPrimarySelectionPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        /// <inheritdoc />
        public string Identifier => "OptionModule";

        /// <inheritdoc />
        public int Index => 20;

        /// <inheritdoc />
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <inheritdoc />
        public bool IsPageApplicable()
        {
            // Application behavior can be controlled through this method.
            return true;
        }
    }
    
    /// <summary>
    /// Represents Encoder page descriptor.
    /// </summary>
    /// <seealso cref="IPageDescriptor" />
    public class EncoderPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Applies to every control type except frequency shaft control. It is the exact complement
        /// of FrequencyPageDescriptor, so exactly one of the two pages is always included.
        /// </summary>
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<EncoderPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderPageDescriptor"/> class.
        /// </summary>
        public EncoderPageDescriptor(
            IAxisConfiguration configuration, 
            Lazy<EncoderPageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        /// <inheritdoc />
        public string Identifier => "Encoder";

        /// <inheritdoc />
        public int Index => 30;

        /// <inheritdoc />
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <inheritdoc />
        public bool IsPageApplicable()
        {
            // Application behavior can be controlled through this method.
            return _configuration.CurrentControlType != ControlType.FrequencyShaftControl;
        }
    }

    /// <summary>
    /// Represents Frequency page descriptor.
    /// </summary>
    /// <seealso cref="IPageDescriptor" />
    public class FrequencyPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Applies only to frequency shaft control, so it never appears together with the encoder
        /// page.
        /// </summary>
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<FrequencyPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="FrequencyPageDescriptor"/> class.
        /// </summary>
        public FrequencyPageDescriptor(
            IAxisConfiguration configuration, 
            Lazy<FrequencyPageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        /// <inheritdoc />
        public string Identifier => "Frequency";

        /// <inheritdoc />
        public int Index => 40;

        /// <inheritdoc />
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <inheritdoc />
        public bool IsPageApplicable()
        {
            // Application behavior can be controlled through this method.
            return _configuration.CurrentControlType == ControlType.FrequencyShaftControl;
        }
    }

    /// <summary>
    /// Represents RPM page descriptor.
    /// </summary>
    /// <seealso cref="IPageDescriptor" />
    public class RpmPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Applies only to RPM shaft control. Because that is not frequency shaft control, the
        /// encoder page applies as well.
        /// </summary>
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<RpmPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="RpmPageDescriptor"/> class.
        /// </summary>
        public RpmPageDescriptor(
            IAxisConfiguration configuration, 
            Lazy<RpmPageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        /// <inheritdoc />
        public string Identifier => "Rpm";

        /// <inheritdoc />
        public int Index => 50;

        /// <inheritdoc />
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <inheritdoc />
        public bool IsPageApplicable()
        {
            // Application behavior can be controlled through this method.

            return _configuration.CurrentControlType == ControlType.RpmShaftControl;
        }
    }

    /// <summary>
    /// Represents GearboxRatio page descriptor.
    /// </summary>
    /// <seealso cref="IPageDescriptor" />
    public class GearboxRatioPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Applies only to the standard gearbox ratio machine type. The three machine type pages in
        /// this file test different values, so at most one of them applies.
        /// </summary>
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<GearboxRatioPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="GearboxRatioPageDescriptor"/> class.
        /// </summary>
        public GearboxRatioPageDescriptor(
            IAxisConfiguration configuration,
            Lazy<GearboxRatioPageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        /// <inheritdoc />
        public string Identifier => "GearboxRatio";

        /// <inheritdoc />
        public int Index => 60;

        /// <inheritdoc />
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <inheritdoc />
        public bool IsPageApplicable()
        {
            // Application behavior can be controlled through this method.
            return _configuration.CurrentMachineType == MachineType.StandardGearboxRatio;
        }
    }

    /// <summary>
    /// Represents BeltAndPulley page descriptor.
    /// </summary>
    /// <seealso cref="IPageDescriptor" />
    public class BeltAndPulleyPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Applies only to the belt and pulley machine type. Applicability is read from the current
        /// configuration on each call, so it follows later changes.
        /// </summary>
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<BeltAndPulleyPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="BeltAndPulleyPageDescriptor"/> class.
        /// </summary>
        public BeltAndPulleyPageDescriptor(
            IAxisConfiguration configuration, 
            Lazy<BeltAndPulleyPageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        /// <inheritdoc />
        public string Identifier => "BeltAndPulley";

        /// <inheritdoc />
        public int Index => 70;

        /// <inheritdoc />
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <inheritdoc />
        public bool IsPageApplicable()
        {
            // Application behavior can be controlled through this method.
            return _configuration.CurrentMachineType == MachineType.BeltAndPulley;
        }
    }

    /// <summary>
    /// Represents BallScrewLinearSlide page descriptor.
    /// </summary>
    /// <seealso cref="IPageDescriptor" />
    public class BallScrewLinearSlidePageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Applies only to the ball screw linear slide machine type. For any other machine type,
        /// none of the three machine type pages in this file apply.
        /// </summary>
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<BallScrewLinearSlidePageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="BallScrewLinearSlidePageDescriptor"/> class.
        /// </summary>
        public BallScrewLinearSlidePageDescriptor(
            IAxisConfiguration configuration, 
            Lazy<BallScrewLinearSlidePageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        /// <inheritdoc />
        public string Identifier => "BallScrewLinearSlide";

        /// <inheritdoc />
        public int Index => 80;

        /// <inheritdoc />
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <inheritdoc />
        public bool IsPageApplicable()
        {
            // Application behavior can be controlled through this method.
            return _configuration.CurrentMachineType == MachineType.BallScrewLinearSlide;
        }
    }
}
