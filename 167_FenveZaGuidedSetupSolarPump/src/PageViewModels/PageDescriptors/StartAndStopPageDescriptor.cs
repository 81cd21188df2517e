using System;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents the Start & Stop page descriptor.
    /// </summary>
    public class StartAndStopPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy loaded instance of the <see cref="StartAndStopPageViewModel"/>.
        /// </summary>
        private readonly Lazy<StartAndStopPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="StartAndStopPageDescriptor"/> class.
        /// </summary>
        /// <param name="lazy">An instance of <see cref="StartAndStopPageViewModel"/>.</param>
        public StartAndStopPageDescriptor(Lazy<StartAndStopPageViewModel> lazy)
        {
            // Assign field values.
            _lazy = lazy;
        }

        /// <summary>
        /// Gets the page identifier of the current instance of <see cref="StartAndStopPageDescriptor"/>.
        /// </summary>
        public string Identifier => PageIdentifier.StartAndStop.ToString();

        /// <summary>
        /// Gets the index of the current instance of <see cref="StartAndStopPageDescriptor"/>.
        /// </summary>
        public int Index => 50;

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance of the current <see cref="StartAndStopPageDescriptor"/> instance.
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Return whether or not the Start & Stop page should be displayed.
        /// </summary>
        /// <returns>true.</returns>
        public bool IsPageApplicable() 
            => true;
    }
}
