/*
 * Drive view model for elevator tuning, exported for the view name given in its attribute. The
 * constructor builds four sub-view models and passes the gains mode manager into the current loop.
 * InitialiseMain gives all of them one ParameterFactory bound to this view model, with the gains
 * mode manager first. On a mode change the base class runs first; the encoder then gets the new
 * mode, parameter validity is refreshed, and every property is announced as changed.
 */
using System.ComponentModel.Composition;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Parameters;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.ViewModels
{
    /// <summary>
    /// NonShared makes the container create a new instance for each import, so sub-view-model state
    /// is never shared between views.
    /// </summary>
    [PartCreationPolicy( CreationPolicy.NonShared )]
    [ExportDriveView( "Virgo.UI.Views.GT8.ElevatorTuning" )]
    public class ElevatorTuningMainViewModel : CachedMainViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly GainsModeManagerViewModel _gainsModeManager;
        private readonly CurrentLoopViewModel _currentLoop;
        private readonly TransitionViewModel _transition;
        private readonly EncoderViewModel _encoder;

        /// <summary>
        /// The current loop follows the gains mode manager, so both share one instance.
        /// </summary>
        public ElevatorTuningMainViewModel()
        {
            _gainsModeManager = new GainsModeManagerViewModel();
            _currentLoop = new CurrentLoopViewModel( _gainsModeManager );
            _transition = new TransitionViewModel();
            _encoder = new EncoderViewModel();
        }

        public GainsModeManagerViewModel GainsModeManager => _gainsModeManager;

        public CurrentLoopViewModel CurrentLoop => _currentLoop;

        public TransitionViewModel Transition => _transition;

        public EncoderViewModel Encoder => _encoder;

        public override void OnModeChange(IEnum newMode)
        {
            Logger.Debug("Changing drive mode to {0}", newMode);
            base.OnModeChange(newMode);
            // The as cast hands the encoder null when the new mode is not an IMode.
            Encoder.ChangeMode(newMode as IMode);
            // Validity is refreshed before the blanket notification, so bindings updated by
            // RaiseAllPropertiesChanged read the new validity.
            RefreshParameterValidity();
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// The gains mode is read before the current loop, which takes its gains' visibility from it.
        /// </summary>
        protected override void InitialiseMain()
        {
            // One factory, bound to this view model, serves all four sub-view models.
            var parameterFactory = new ParameterFactory( this );

            GainsModeManager.Initialise( parameterFactory );
            CurrentLoop.Initialise( parameterFactory );
            Transition.Initialise( parameterFactory );
            Encoder.Initialise( parameterFactory );
        }
    }
}
