using System;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents cascade page descriptor.
    /// </summary>
    public class CascadePageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy loaded instance of the <see cref="CascadePageViewModel"/>.
        /// </summary>
        private readonly Lazy<CascadePageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="CascadePageDescriptor"/> class.
        /// </summary>
        /// <param name="lazy">An instance of <see cref="CascadePageViewModel"/>.</param>
        public CascadePageDescriptor(Lazy<CascadePageViewModel> lazy)
        {
            // Assign field values.
            _lazy = lazy;
        }

        /// <summary>
        /// Gets the page identifier of the current instance of <see cref="CascadePageDescriptor"/>.
        /// </summary>
        public string Identifier => PageIdentifier.Cascade.ToString();

        /// <summary>
        /// Gets the index of the current instance of <see cref="CascadePageDescriptor"/>.
        /// </summary>
        public int Index => 100;

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance of the current <see cref="CascadePageDescriptor"/> instance.
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Return whether or not the cascade page should be displayed.
        /// </summary>
        /// <returns>true.</returns>
        public bool IsPageApplicable()
            => true;
    }
}
