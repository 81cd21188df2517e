/*
 * Page descriptor for PID setup, with identifier "Pid" and index 40. It is always applicable and
 * builds PidPageViewModel lazily.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;

namespace FenveZa.GuidedSetup.HVAC.PageViewModels.PageDescriptors
{
    public class PidPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<PidPageViewModel> _pageViewModel;

        public PidPageDescriptor(Lazy<PidPageViewModel> pageViewModel)
        {
            _pageViewModel = pageViewModel;
        }

        public string Identifier => "Pid";
        public int Index => 40;

        /// <summary>
        /// The first access creates the view model; later accesses reuse it.
        /// </summary>
        public Shared.ViewModels.PageViewModelBase ViewModel => _pageViewModel.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }
}
