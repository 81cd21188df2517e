using System;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.PageViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors
{
    /// <summary>
    /// Represents the page descriptor for the option module page.
    /// </summary>
    public class OptionModulePageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy loaded instance of the <see cref="OptionModulePageViewModel"/>.
        /// </summary>
        private readonly Lazy<OptionModulePageViewModel> _lazy;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionModulePageDescriptor"/> class.
        /// </summary>
        /// <param name="lazy">An instance of <see cref="OptionModulePageViewModel"/>.</param>
        public OptionModulePageDescriptor(Lazy<OptionModulePageViewModel> lazy)
        {
            // The page view model is built on first access to ViewModel; with Index 10 this page
            // comes right after the mode page and before the motor page.
            _lazy = lazy;
        }

        /// <summary>
        /// Gets the identifier of the current instance of <see cref="OptionModulePageDescriptor"/>.
        /// </summary>
        public string Identifier => PageIdentifier.OptionModule.ToString();

        /// <summary>
        /// Gets the index of the current instance of <see cref="OptionModulePageDescriptor"/>.
        /// </summary>
        public int Index => 10;

        /// <summary>
        /// Gets the <see cref="PageViewModelBase"/> instance of the current <see cref="OptionModulePageDescriptor"/> instance.
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Return whether or not the option module page should be displayed.
        /// </summary>
        /// <returns>true.</returns>
        public bool IsPageApplicable()
            => true;
    }
}
