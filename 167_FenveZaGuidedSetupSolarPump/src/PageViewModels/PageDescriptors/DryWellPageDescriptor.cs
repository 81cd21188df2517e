using System;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents the "Dry Well" page descriptor.
    /// </summary>
    public class DryWellPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy loaded instance of the <see cref="DryWellPageViewModel"/>.
        /// </summary>
        private readonly Lazy<DryWellPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="DryWellPageDescriptor"/> class.
        /// </summary>
        /// <param name="lazy">An instance of <see cref="DryWellPageViewModel"/>.</param>
        public DryWellPageDescriptor(Lazy<DryWellPageViewModel> lazy)
        {
            // Assign field values.
            _lazy = lazy;
        }

        /// <summary>
        /// Gets the page identifier of the current instance of <see cref="DryWellPageDescriptor"/>.
        /// </summary>
        public string Identifier => PageIdentifier.DryWell.ToString();

        /// <summary>
        /// Gets the index of the current instance of <see cref="DryWellPageDescriptor"/>.
        /// </summary>
        public int Index => 60;

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance of the current <see cref="DryWellPageDescriptor"/> instance.
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Return whether or not the "Dry Well" page should be displayed.
        /// </summary>
        /// <returns>true.</returns>
        public bool IsPageApplicable()
            => true;
    }
}
