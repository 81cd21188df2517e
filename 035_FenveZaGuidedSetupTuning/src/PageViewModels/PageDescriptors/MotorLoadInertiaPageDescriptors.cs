/*
 * Describes the motor and load inertia page, deferring creation of its view model until ViewModel
 * is first read and reusing it afterwards.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.Tuning.PageViewModels.PageDescriptors
{
    public class MotorLoadInertiaPageDescriptors : IPageDescriptor
    {
        private readonly Lazy<MotorLoadInertiaPageViewModel> _lazy;

        public MotorLoadInertiaPageDescriptors(Lazy<MotorLoadInertiaPageViewModel> lazy)
        {
            this._lazy = lazy;
        }

        /// <summary>
        /// The tab title service turns this into the resource key AoiViewTabMotorAndInertia.
        /// </summary>
        public string Identifier => "MotorAndInertia";
        public int Index => 200;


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
