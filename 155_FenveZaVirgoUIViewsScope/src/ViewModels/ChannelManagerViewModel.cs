using System;
using System.Linq;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.Scope.Channels;
using FenveZa.Virgo.UI.Views.Scope.Channels.Utilities;
using NLog;

namespace FenveZa.Virgo.UI.Views.Scope.ViewModels
{
    /// <summary>
    /// Holds the channels built for the scope and turns a change of any channel's source pointer
    /// parameter into a single device reset request.
    /// </summary>
    public class ChannelManagerViewModel : ViewModelBase
    {
        #region Logger
        /// <summary>
        /// Our one and only Logger for ChannelManagerViewModel.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion

        #region  Private Fields

        private MainViewModel _mainViewModel;

        #endregion

        #region ctr
        public ChannelManagerViewModel()
        {
        }

        /// <summary>
        /// Must run before Channels is read; until then Channels is null. Calling it twice rebuilds
        /// the channels and subscribes the new ones again.
        /// </summary>
        internal void Initialise(MainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;

            ChannelFactory channelFactory = new ChannelFactory();
            Channels = channelFactory.CreateChannels(_mainViewModel);

            //  Handle the fact that some parameters are only used as restart needed (and thus bring
            //  about a device reset) when their value has changed.    
            foreach (var channel in Channels)
            {
                // Every change of a source pointer parameter raises DeviceResetNeeded, whatever
                // the old and new values were.
                channel.TraceSourceParameterWrapper.PointerParameter.ParameterValueChanged += OnParameterNeedingResetParameterValueChanged;
            }
        }

        /// <summary>
        ///    Event to indicate that the device needs a reset (because one 
        /// of our parameters was changed (defined as 'Restart Needed').
        /// </summary>
        public event EventHandler DeviceResetNeeded;

        private void OnParameterNeedingResetParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // The handler is copied to a local first so that an unsubscribe on another thread
            // between the check and the call cannot leave a null delegate to invoke.
            EventHandler handler = DeviceResetNeeded;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        #endregion

        #region Public Properties

        public Channel[] Channels { get; private set; }

        /// <summary>
        /// Returns true if the user should see the channel list expanded.
        /// </summary>
        public bool IsInitiallyExpanded
        {
            get { return true; }
        }


        /// <summary>
        /// returns true if any of the source parameters has been defined (Any()), otherwise false. 
        /// </summary>
        internal bool AreAnySourceParametersAllocated()
        {
            // Starts as true, so if the check throws (for example, before Initialise has set
            // Channels), callers treat the sources as allocated.
            bool isTargetSelected = true;
            try
            {
                isTargetSelected = Channels.Any(c => c.TraceSourceParameterWrapper.IsTargetSelected == true);
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to determine whether any source parameters are defined:" + ex.Message);
            }

            return isTargetSelected;
        }


        public MainViewModel MainViewModel
        {
            get { return _mainViewModel; }
        }
        #endregion
    }
}
