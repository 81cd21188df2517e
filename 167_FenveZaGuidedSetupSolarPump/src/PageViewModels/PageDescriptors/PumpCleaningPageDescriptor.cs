using System;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents the page descriptor for the "Pump Cleaning" page.
    /// </summary>
    public class PumpCleaningPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy loaded instance of the <see cref="PumpCleaningPageViewModel"/>.
        /// </summary>
        private readonly Lazy<PumpCleaningPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="PumpCleaningPageDescriptor"/> class.
        /// </summary>
        /// <param name="lazy">An instance of <see cref="PumpCleaningPageViewModel"/>.</param>
        public PumpCleaningPageDescriptor(Lazy<PumpCleaningPageViewModel> lazy)
        {
            // The page view model is built on first access to ViewModel; Index 90 places this page
            // after volume and flow (80) and before cascade (100).
            _lazy = lazy;
        }

        /// <summary>
        /// Gets the identifier of the current instance of <see cref="PumpCleaningPageDescriptor"/>.
        /// </summary>
        public string Identifier => PageIdentifier.PumpCleaning.ToString();

        /// <summary>
        /// Gets the index of the current instance of <see cref="PumpCleaningPageDescriptor"/>.
        /// </summary>
        public int Index => 90;

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance of the current <see cref="PumpCleaningPageDescriptor"/> instance.
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Return whether or not the pump cleaning page should be displayed.
        /// </summary>
        /// <returns>true.</returns>
        public bool IsPageApplicable() 
            => true;
    }
}
