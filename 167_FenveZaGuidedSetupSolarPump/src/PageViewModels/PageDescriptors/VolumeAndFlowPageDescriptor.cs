using System;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents the volume and flow page descriptor.
    /// </summary>
    public class VolumeAndFlowPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy loaded instance of the <see cref="VolumeAndFlowPageViewModel"/>.
        /// </summary>
        private readonly Lazy<VolumeAndFlowPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeAndFlowPageDescriptor"/> class.
        /// </summary>
        /// <param name="lazy">An instance of <see cref="VolumeAndFlowPageViewModel"/>.</param>
        public VolumeAndFlowPageDescriptor(Lazy<VolumeAndFlowPageViewModel> lazy)
        {
            // Assign field values.
            _lazy = lazy;
        }

        /// <summary>
        /// Gets the page identifier of the current instance of <see cref="VolumeAndFlowPageDescriptor"/>.
        /// </summary>
        public string Identifier => PageIdentifier.VolumeAndFlow.ToString();

        /// <summary>
        /// Gets the index of the current instance of <see cref="VolumeAndFlowPageDescriptor"/>.
        /// </summary>
        public int Index => 80;

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance of the current <see cref="VolumeAndFlowPageDescriptor"/> instance.
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Return whether or not the volume and flow page should be displayed.
        /// </summary>
        /// <returns>true.</returns>
        public bool IsPageApplicable()
            => true;
    }
}
