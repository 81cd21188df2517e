/*
 * Builds the current-loop gain entries for the start, run and stop parts of a profile and
 * initialises each one from a parameter factory. It keeps their visibility in step with the gains
 * mode held by the shared GainsModeManagerViewModel. Initialise must run before anything reads the
 * gains. It creates the list, sets visibility once, then subscribes to GainsModeChanged, so every
 * later mode change recomputes IsVisible on each gain.
 */
#region Using

using System;
using System.Collections.Generic;

using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Gains;
using FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Parameters;

using NLog;

#endregion

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.ViewModels
{
    public class CurrentLoopViewModel : ViewModelBase
    {
        #region Construction

        /// <summary>
        /// Only stores the manager. No gains exist until Initialise runs, so the gain properties
        /// stay null until then.
        /// </summary>
        internal CurrentLoopViewModel(GainsModeManagerViewModel gainsModeManager)
        {
            Requires.NotNull(gainsModeManager, "gainsModeManager");

            _gainsModeManager = gainsModeManager;
        }

        #endregion Construction

        #region Properties

        public IEnumerable<CurrentLoopGain> CurrentLoopGains { get; private set; }
        public CurrentLoopGain StartCurrentLoopGain { get; private set; }
        public CurrentLoopGain RunCurrentLoopGain { get; private set; }
        public CurrentLoopGain StopCurrentLoopGain { get; private set; }
        #endregion Properties

        #region Methods

        internal void Initialise(ParameterFactory parameterFactory)
        {
            Logger.Info("Initialising current loop");
            CurrentLoopGains = CreateCurrentLoopGains();
            foreach (var g in CurrentLoopGains)
            {
                g.Initialise(parameterFactory);
            }
            // Visibility is set once here from the manager's current mode. Subscribing only
            // afterwards means the handler never runs against a null gain list.
            UpdateLoopGainsVisibility();
            _gainsModeManager.GainsModeChanged += OnGainsModeManager_GainsModeChanged;
            Logger.Info("Initialised current loop");
        }

        private IEnumerable<CurrentLoopGain> CreateCurrentLoopGains()
        {
            Logger.Debug("Creating Current Loop gains");

            var gains = new List<CurrentLoopGain>();

            // The named properties and the returned list hold the same instances, so a change made
            // through either is seen by both.
            StartCurrentLoopGain = new CurrentLoopGain(ProfilePart.Start, Strings.SR.ProfileStart);
            RunCurrentLoopGain = new CurrentLoopGain(ProfilePart.Run, Strings.SR.ProfileRun);
            StopCurrentLoopGain = new CurrentLoopGain(ProfilePart.Stop, Strings.SR.ProfileStop);

            gains.Add(StartCurrentLoopGain);
            gains.Add(RunCurrentLoopGain);
            gains.Add(StopCurrentLoopGain);

            Logger.Debug("Created {0} Current Loop gains", gains.Count);

            return gains;
        }

        private void OnGainsModeManager_GainsModeChanged(object sender, EventArgs e)
        {
            UpdateLoopGainsVisibility();
        }

        private void UpdateLoopGainsVisibility()
        {
            foreach (var g in CurrentLoopGains)
            {
                // A gain is shown only when the manager reports its profile part as covered by the
                // current mode. For example, Run is hidden whenever the mode's name lacks "Run".
                g.IsVisible = _gainsModeManager.IsProfilePartVisible(g.ProfilePart);
            }
        }

        #endregion Methods

        #region Fields

        private readonly GainsModeManagerViewModel _gainsModeManager;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Fields
    }
}
