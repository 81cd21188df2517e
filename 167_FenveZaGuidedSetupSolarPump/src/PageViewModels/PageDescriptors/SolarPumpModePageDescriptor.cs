using System;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents the page descriptor for the pump mode page.
    /// </summary>
    public class SolarPumpModePageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy loaded instance of the <see cref="SolarPumpModePageViewModel"/>.
        /// </summary>
        private readonly Lazy<SolarPumpModePageViewModel> _lazy;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SolarPumpModePageDescriptor"/> class.
        /// </summary>
        /// <param name="lazy">An instance of <see cref="SolarPumpModePageViewModel"/>.</param>
        public SolarPumpModePageDescriptor(Lazy<SolarPumpModePageViewModel> lazy)
        {
            // The page view model is built on first access to ViewModel, not when the descriptor
            // is created, so pages never opened are never constructed.
            _lazy = lazy;
        }

        /// <summary>
        /// Gets the identifier of the current instance of <see cref="SolarPumpModePageDescriptor"/>.
        /// </summary>
        public string Identifier => PageIdentifier.Configuration.ToString();

        /// <summary>
        /// Gets the index of the current instance of <see cref="SolarPumpModePageDescriptor"/>.
        /// </summary>
        public int Index => int.MinValue;

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance of the current <see cref="SolarPumpModePageDescriptor"/> instance.
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Return whether or not the pump mode should be displayed.
        /// </summary>
        /// <returns>true.</returns>
        public bool IsPageApplicable() 
            => true;
    }
}
