/*
 * Describes the PID thresholds page, with identifier "PidThresholds" and index 60, ten above the
 * PID page's 50. It always applies. The view model is created by the Lazy only when ViewModel is
 * first read.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors
{
    public class PidThresholdsPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<PidThresholdsPageViewModel> _lazy;

        public PidThresholdsPageDescriptor(Lazy<PidThresholdsPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "PidThresholds";

        public int Index => 60;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }   
}
