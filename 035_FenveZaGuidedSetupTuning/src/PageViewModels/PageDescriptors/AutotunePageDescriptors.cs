/*
 * Describes the Autotune page; its view model is created on the first ViewModel read and the same
 * instance is returned after that.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.Tuning.PageViewModels.PageDescriptors
{
    public class AutotunePageDescriptors : IPageDescriptor
    {
        private readonly Lazy<AutotunePageViewModel> _lazy;

        public AutotunePageDescriptors(Lazy<AutotunePageViewModel> lazy)
        {
            this._lazy = lazy;
        }

        /// <summary>
        /// The tab title service builds the resource key AoiViewTabAutotune from this value.
        /// </summary>
        public string Identifier => "Autotune";
        public int Index => 100;


        public PageViewModelBase ViewModel => this._lazy.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }
}
