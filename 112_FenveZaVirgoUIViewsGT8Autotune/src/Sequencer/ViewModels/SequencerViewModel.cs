/*
 * Builds the four sequencer flag view models and keeps them in step with the drive's sequencer
 * input parameter. When that parameter exists, a state machine is created over it and its
 * value-change event is subscribed. Each change re-reads all four flags through the state machine
 * and assigns them, and each flag view model only notifies when its value differs. The flags start
 * false and stay false until the first change event. Without the parameter, no state machine is
 * created and the flags never update.
 */
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Sequencer.ViewModels
{
    internal class SequencerViewModel : FenveZa.Common.Utils.MVVM.ViewModels.ViewModelBase
    {
        public SequencerViewModel(MainViewModel mainViewModel)
        {
            var seqStateInputsParameter = mainViewModel.ParameterFactory.CreateConfigParameter("SeqStateMachineInputs");
            FinalDriveEnableFlag = new SequencerFlagViewModel(SequencerStateFlagType.FinalDriveEnable);
            FinalDriveRunFlag = new SequencerFlagViewModel(SequencerStateFlagType.FinalDriveRun);
            UnderVoltageFlag = new SequencerFlagViewModel(SequencerStateFlagType.UnderVoltageActive);
            TrippedFlag = new SequencerFlagViewModel(SequencerStateFlagType.DriveTripped);

            // This can be NULL if you attempt to connect to drive of the wrong firmware type (Technical Mode vs Experts mode).
            if (seqStateInputsParameter != null)
            {
                SequencerStateMachine = new SequencerStateMachine(seqStateInputsParameter);
                seqStateInputsParameter.ParameterValueChanged += OnSeqStateMachineInputsParameter_ParameterValueChanged;
            }
        }

        public SequencerFlagViewModel FinalDriveEnableFlag { get; private set; }

        public SequencerFlagViewModel FinalDriveRunFlag { get; private set; }

        public SequencerFlagViewModel UnderVoltageFlag { get; private set; }

        public SequencerFlagViewModel TrippedFlag { get; private set; }

        /// <summary>
        /// Null when the configuration parameter could not be created, so callers must check it
        /// before use.
        /// </summary>
        internal SequencerStateMachine SequencerStateMachine { get; private set; }

        #region "Private Methods"

        /// <summary>
        /// Attempt to reflect the state of flags by looking at back-chained parameters
        /// updated by firmware
        /// </summary>
        void OnSeqStateMachineInputsParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // SequencerStateMachine is non-null here because this handler is subscribed only after
            // the state machine is created.
            FinalDriveEnableFlag.FlagValue = SequencerStateMachine.IsFlagSet(SequencerStateFlagType.FinalDriveEnable);
            FinalDriveRunFlag.FlagValue = SequencerStateMachine.IsFlagSet(SequencerStateFlagType.FinalDriveRun);
            TrippedFlag.FlagValue = SequencerStateMachine.IsFlagSet(SequencerStateFlagType.DriveTripped);
            UnderVoltageFlag.FlagValue = SequencerStateMachine.IsFlagSet(SequencerStateFlagType.UnderVoltageActive);
        }

        #endregion
    }
}
