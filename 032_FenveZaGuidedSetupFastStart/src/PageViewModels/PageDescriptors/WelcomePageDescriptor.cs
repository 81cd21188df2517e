using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.FastStart.PageViewModels.PageDescriptors
{
    /// <summary>
    /// The page descriptor used to describe the details about the welcome page view model
    /// </summary>
    public class WelcomePageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// The lazy value defers building the welcome view model and its coordinator until
        /// ViewModel is first read.
        /// </summary>
        private readonly Lazy<WelcomePageViewModel> _lazy;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lazy"> Lazily created welcome page view model </param>
        public WelcomePageDescriptor(Lazy<WelcomePageViewModel> lazy)
        {
            _lazy = lazy;
        }

        /// <summary>
        /// The Welcome page Identifier used by the system
        /// </summary>
        public string Identifier => @"Welcome";

        /// <summary>
        /// Page index
        /// </summary>
        public int Index => int.MinValue;

        /// <summary>
        /// Page view model
        /// </summary>
        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// Page applicable
        /// </summary>
        public bool IsPageApplicable()
        {
            // The welcome page is always applicable. Its Index of int.MinValue is the lowest value
            // an int can hold, so no other page index can be lower.
            return true;
        }

    }
}
