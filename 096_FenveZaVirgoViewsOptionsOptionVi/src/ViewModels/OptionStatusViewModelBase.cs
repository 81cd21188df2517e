/*
 * Holds the device for an option's status panel and raises a property change when Initialise sets
 * it, so bindings refresh.
 */
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Menus;

namespace FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels
{
    public abstract class OptionStatusViewModelBase : ViewModelBase
    {
        private IDevice _device;
        public IDevice Device
        {
            get
            {
                return _device;
            }
            private set
            {
                _device = value;
                RaisePropertyChanged(() => Device);
            }
        }

        /// <summary>
        /// The homepage calls this before adding the status section; overrides should call it so
        /// Device is set.
        /// </summary>
        public virtual void Initialise(IDevice device)
        {
            Device = device;
        }

    }
}
