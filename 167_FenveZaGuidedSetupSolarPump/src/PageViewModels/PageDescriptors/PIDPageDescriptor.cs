using System;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents the PID page descriptor.
    /// </summary>
    public class PIDPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy loaded instance of the <see cref="PIDPageViewModel"/>.
        /// </summary>
        private readonly Lazy<PIDPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="PIDPageDescriptor"/> class.
        /// </summary>
        /// <param name="lazy">An instance of <see cref="PIDPageViewModel"/>.</param>
        public PIDPageDescriptor(Lazy<PIDPageViewModel> lazy)
        {
            // Assign field values.
            _lazy = lazy;
        }

        /// <summary>
        /// Gets the page identifier of the current instance of <see cref="PIDPageDescriptor"/>.
        /// </summary>
        public string Identifier => PageIdentifier.PID.ToString();

        /// <summary>
        /// Gets the index of the current instance of <see cref="PIDPageDescriptor"/>.
        /// </summary>
        public int Index => 40;

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance of the current <see cref="PIDPageDescriptor"/> instance.
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Return whether or not the PID page should be displayed.
        /// </summary>
        /// <returns>true.</returns>
        public bool IsPageApplicable()
            => true;
    }
}
