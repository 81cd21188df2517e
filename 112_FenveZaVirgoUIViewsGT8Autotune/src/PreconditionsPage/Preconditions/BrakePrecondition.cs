/*
 * Flags an error when an elevator drive's brake-release output does not match what the selected
 * autotune test needs. Initialise creates the watched parameter only for elevator configurations.
 * ActivatePage then works out the expected brake state and checks the current value once.
 * ManageEventHandlers attaches the same handler so that later value changes check it again.
 */
using System.Linq;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Config;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.PreconditionsPage.Preconditions
{
    public class BrakePrecondition : Precondition
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly ToolConfig _config;

        private IToolParameter _brakeControlOutputParameter;
        /// <summary>
        /// Null until ActivatePage runs with a parameter present; while null, the handler always
        /// clears HasError.
        /// </summary>
        private bool? _expectedBrakeReleasedState;

        internal BrakePrecondition(ToolConfig toolConfig)
        {
            _config = toolConfig;
        }

        public bool ExpectedBrakeReleasedState
        {
            // Reads false while no expectation has been set.
            get { return _expectedBrakeReleasedState != null && _expectedBrakeReleasedState.Value; }
        }

        internal override void Initialise(MainViewModel mainViewModel)
        {
            if (_config.IsElevatorDrive)
            {
                // Only if it is an elevator system
                _brakeControlOutputParameter = mainViewModel.ParameterFactory.CreateConfigParameter("BcRelease");
            }
        }

        internal override void ActivatePage()
        {
            // Stationary and Basic tests expect the brake held (false); every other test type
            // expects it released (true).
            if (_brakeControlOutputParameter != null)
            {
                // Monitor it only if it is an elevator
                _expectedBrakeReleasedState = !new[] { AutotuneTestType.Stationary, AutotuneTestType.Basic }.Contains(_config.AutotuneTest);
                RaisePropertyChanged(() => ExpectedBrakeReleasedState);
                // Checks the current value at once, so HasError is correct before any change event
                // arrives.
                OnBrakeControlOutputParameter_ParameterValueChanged(_brakeControlOutputParameter,
                    new ParameterValueChangedEventArgs(_brakeControlOutputParameter.Value));
            }
        }

        internal override void ManageEventHandlers(bool isAdd)
        {
            ToolParameterEventHelper.ManageEventHandler(isAdd, _brakeControlOutputParameter,
                OnBrakeControlOutputParameter_ParameterValueChanged);
        }

        private void OnBrakeControlOutputParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            var isBrakeReleased = e.NewValue.AsBool;
            Logger.Debug("Brake released state changed to {0}", isBrakeReleased);
            // For example, if the expected state is true and the reported state is false, HasError
            // becomes true.
            HasError = _expectedBrakeReleasedState != null && isBrakeReleased != _expectedBrakeReleasedState.Value;
        }
    }
}
