/*
 * Creates the four scope channels in order 1 to 4 and builds a single favorite-parameter
 * collection from a fixed list of names. Each channel is initialised with the main view model and
 * that same collection. The array it returns keeps channel order, so index 0 holds channel 1.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.Scope.Channels.Items;
using FenveZa.Virgo.UI.Views.Scope.ViewModels;
using NLog;

namespace FenveZa.Virgo.UI.Views.Scope.Channels.Utilities
{
    class ChannelFactory
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public Channel[] CreateChannels(MainViewModel mainViewModel)
        {
            List<Channel> channels = new List<Channel>();
            channels.Add(new Channel1());
            channels.Add(new Channel2());
            channels.Add(new Channel3());
            channels.Add(new Channel4());
            // Built once and passed to every channel, so all four wrappers share the same
            // collection instance.
            ObservableCollection<IParameter> favoriteParameters = CreateFavoriteParameters(mainViewModel);
            
            foreach (Channel channel in channels)
            {
                // Initialise sets each channel's brush and trace-source wrapper. The channels are
                // not ready for display until this loop finishes.
                channel.Initialise(mainViewModel, favoriteParameters);
            }

            return channels.ToArray();
        }

        private static ObservableCollection<IParameter> CreateFavoriteParameters(MainViewModel mainViewModel)
        {
            List<string> favoriteParameterNames = new List<string>();

            favoriteParameterNames.Add("FreqSlavingDemand");
            favoriteParameterNames.Add("FinalSpeedRef");
            favoriteParameterNames.Add("SpeedFeedback");
            favoriteParameterNames.Add("CurrentMagnitude");
            favoriteParameterNames.Add("TorqueProducingCurrent");
            favoriteParameterNames.Add("TorqueReference");
            favoriteParameterNames.Add("OutputFrequency");
            favoriteParameterNames.Add("OutputVoltage");
            favoriteParameterNames.Add("OutputPower");
            favoriteParameterNames.Add("DcLinkVoltage");
            favoriteParameterNames.Add("AnalogueInput1");
            favoriteParameterNames.Add("AnalogueInput2");
            favoriteParameterNames.Add("AnalogueInput3");

            // The main view model turns these names into parameters. The list order is the order
            // in which they are handed over.
            return mainViewModel.CreateFavoriteParameters(favoriteParameterNames);
        }
    }
}
