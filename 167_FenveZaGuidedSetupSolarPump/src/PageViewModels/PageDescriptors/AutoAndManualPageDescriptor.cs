using System;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents the auto and manual page descriptor.
    /// </summary>
    public class AutoAndManualPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy loaded instance of the <see cref="AutoAndManualPageViewModel"/>.
        /// </summary>
        private readonly Lazy<AutoAndManualPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoAndManualPageDescriptor"/> class.
        /// </summary>
        /// <param name="lazy">An instance of <see cref="AutoAndManualPageViewModel"/>.</param>
        public AutoAndManualPageDescriptor(Lazy<AutoAndManualPageViewModel> lazy)
        {
            // Assign field values.
            _lazy = lazy;
        }

        /// <summary>
        /// Gets the page identifier of the current instance of <see cref="AutoAndManualPageDescriptor"/>.
        /// </summary>
        public string Identifier => PageIdentifier.AutoAndManual.ToString();

        /// <summary>
        /// Gets the index of the current instance of <see cref="AutoAndManualPageDescriptor"/>.
        /// </summary>
        public int Index => 30;

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance of the current <see cref="AutoAndManualPageDescriptor"/> instance.
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Return whether or not the auto and manual page should be displayed.
        /// </summary>
        /// <returns>true.</returns>
        public bool IsPageApplicable()
            => true;
    }
}
