using System;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents the status page descriptor.
    /// </summary>
    public class StatusPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy loaded instance of the <see cref="StatusPageViewModel"/>.
        /// </summary>
        private readonly Lazy<StatusPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusPageDescriptor"/> class.
        /// </summary>
        /// <param name="lazy">An instance of <see cref="StatusPageViewModel"/>.</param>
        public StatusPageDescriptor(Lazy<StatusPageViewModel> lazy)
        {
            // Assign field values.
            _lazy = lazy;
        }

        /// <summary>
        /// Gets the page identifier of the current instance of <see cref="StatusPageDescriptor"/>.
        /// </summary>
        public string Identifier => PageIdentifier.Status.ToString();

        /// <summary>
        /// Gets the index of the current instance of <see cref="StatusPageDescriptor"/>.
        /// </summary>
        public int Index => 120;

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance of the current <see cref="StatusPageDescriptor"/> instance.
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Return whether or not the status page should be displayed.
        /// </summary>
        /// <returns>true.</returns>
        public bool IsPageApplicable()
            => true;
    }
}
