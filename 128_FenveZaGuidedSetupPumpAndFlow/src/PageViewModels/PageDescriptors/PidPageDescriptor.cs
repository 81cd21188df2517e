/*
 * Describes the PID page, with identifier "Pid" and index 50. It always applies, and its view
 * model comes from the Lazy, which creates it on the first ViewModel access and returns it
 * thereafter.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors
{
    public class PidPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<PidPageViewModel> _lazy;

        public PidPageDescriptor(Lazy<PidPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "Pid";

        public int Index => 50;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }   
}
