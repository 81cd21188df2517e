/*
 * Exposes the channel array of a shared ChannelManagerViewModel to measurement views without
 * holding a copy of it.
 */
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.Scope.Channels;

namespace FenveZa.Virgo.UI.Views.Scope.ViewModels
{
    public class ChannelsMeasurementsViewModel : ViewModelBase
    {
        private readonly ChannelManagerViewModel _channelManagerViewModel;

        public ChannelsMeasurementsViewModel(ChannelManagerViewModel channelManagerViewModel)
        {
            _channelManagerViewModel = channelManagerViewModel;

        }

        /// <summary>
        /// Returns the channels (collection) 
        /// </summary>
        public Channel[] Channels
        {
            // This reads the manager's property on every get, so it stays null until the manager's
            // Initialise creates the channels.
            get { return _channelManagerViewModel.Channels; }
        }

    }
}
