/*
 * Describes the performance tuning page, creating its view model only when ViewModel is first read
 * and reusing it afterwards.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.Tuning.PageViewModels.PageDescriptors
{
    public class PerformanceTuningPageDescriptors : IPageDescriptor
    {
        private readonly Lazy<PerformanceTuningPageViewModel> _lazy;

        public PerformanceTuningPageDescriptors(Lazy<PerformanceTuningPageViewModel> lazy)
        {
            this._lazy = lazy;
        }

        /// <summary>
        /// The tab title service turns this into the resource key AoiViewTabPerformanceTuning.
        /// </summary>
        public string Identifier => "PerformanceTuning";
        public int Index => 300;


        public PageViewModelBase ViewModel => this._lazy.Value;

        /// <summary>
        /// The page is reported applicable unconditionally.
        /// </summary>
        public bool IsPageApplicable()
        {
            return true;
        }
    }
}
