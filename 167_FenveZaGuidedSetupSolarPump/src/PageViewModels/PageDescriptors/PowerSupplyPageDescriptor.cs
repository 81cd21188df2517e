using System;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents the power supply page descriptor.
    /// </summary>
    public class PowerSupplyPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy loaded instance of the <see cref="PowerSupplyPageViewModel"/>.
        /// </summary>
        private readonly Lazy<PowerSupplyPageViewModel> _lazy;

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerSupplyPageDescriptor"/> class.
        /// </summary>
        /// <param name="lazy">An instance of <see cref="PowerSupplyPageViewModel"/>.</param>
        public PowerSupplyPageDescriptor(Lazy<PowerSupplyPageViewModel> lazy)
        {
            // Assign field values.
            _lazy = lazy;
        }

        /// <summary>
        /// Gets the page identifier of the current instance of <see cref="PowerSupplyPageDescriptor"/>.
        /// </summary>
        public string Identifier => PageIdentifier.PowerSupply.ToString();

        /// <summary>
        /// Gets the index of the current instance of <see cref="PowerSupplyPageDescriptor"/>.
        /// </summary>
        public int Index => 70;

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance of the current <see cref="PowerSupplyPageDescriptor"/> instance.
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Return whether or not the power supply page should be displayed.
        /// </summary>
        /// <returns>true.</returns>
        public bool IsPageApplicable()
            => true;
    }
}
