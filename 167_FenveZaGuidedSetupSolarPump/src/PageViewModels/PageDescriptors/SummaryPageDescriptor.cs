using System;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents the summary page descriptor.
    /// </summary>
    public class SummaryPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy loaded instance of the <see cref="SummaryPageViewModel"/>.
        /// </summary>
        private readonly Lazy<SummaryPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryPageDescriptor"/> class.
        /// </summary>
        /// <param name="lazy">An instance of <see cref="SummaryPageViewModel"/>.</param>
        public SummaryPageDescriptor(Lazy<SummaryPageViewModel> lazy)
        {
            // Assign field values.
            _lazy = lazy;
        }

        /// <summary>
        /// Gets the page identifier of the current instance of <see cref="SummaryPageDescriptor"/>.
        /// </summary>
        public string Identifier => PageIdentifier.Summary.ToString();

        /// <summary>
        /// Gets the index of the current instance of <see cref="SummaryPageDescriptor"/>.
        /// </summary>
        public int Index => 110;

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance of the current <see cref="SummaryPageDescriptor"/> instance.
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Return whether or not the summary page should be displayed.
        /// </summary>
        /// <returns>true.</returns>
        public bool IsPageApplicable() 
            => true;
    }
}
