using System;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents the page descriptor for the Motor & Feedback Device.
    /// </summary>
    public class MotorPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy loaded instance of the <see cref="MotorPageViewModel"/>.
        /// </summary>
        private readonly Lazy<MotorPageViewModel> _lazy;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MotorPageDescriptor"/> class.
        /// </summary>
        /// <param name="lazy">An instance of <see cref="MotorPageViewModel"/>.</param>
        public MotorPageDescriptor(Lazy<MotorPageViewModel> lazy)
        {
            // The page view model is built on first access to ViewModel; Index 20 places this page
            // after the option module page (10) and before auto and manual (30).
            _lazy = lazy;
        }

        /// <summary>
        /// Gets the identifier of the current instance of <see cref="MotorPageDescriptor"/>.
        /// </summary>
        public string Identifier => PageIdentifier.MotorAndFeedback.ToString();

        /// <summary>
        /// Gets the index of the current instance of <see cref="MotorPageDescriptor"/>.
        /// </summary>
        public int Index => 20;

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance of the current <see cref="MotorPageDescriptor"/> instance.
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Return whether or not the motor and feedback page should be displayed.
        /// </summary>
        /// <returns>true.</returns>
        public bool IsPageApplicable()
            => true;
    }
}
