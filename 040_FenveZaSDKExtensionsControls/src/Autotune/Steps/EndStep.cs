/*
 * Finishes an autotune run by letting the user either write the tuned parameter values to the
 * connected device or restore the values captured before tuning. In both cases it then runs the
 * host's NV RAM save command with the underlying device as its argument. The parameter list comes
 * from the snapshot passed to the constructor, and each entry is matched to a device parameter by
 * name. A one-shot flag disables undo once it has run, until Activate clears it. The device's user
 * programs are listed from a status service, and that service's change notifications are relayed
 * so bound views refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.Autotune.Functions.UserPrograms;
using FenveZa.SDK.Extensions.Controls.Autotune.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.ViewModels;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Steps
{
    public class EndStep : StepBase, IStep, IStartStopUserPrograms
    {
        private readonly IConnectViewHost3 _connectViewHost;
        /// <summary>
        /// Resolved once by name from the host's command manager. Save and undo both end by
        /// executing it, and its CanExecute also gates both of them.
        /// </summary>
        private readonly ICommand _nvRamSaveCommand;
        private readonly DelegateCommand _undoCommand;
        private readonly IUserProgramStatusService _userProgramStatusService;
        /// <summary>
        /// Set by UndoCommandImp so undo cannot run twice in one activation. Activate resets it.
        /// </summary>
        private bool _undoCommandExecuted;
        private StepState _state = StepState.NotRun;

        public EndStep(IConnectViewHost3 connectViewHost, AutotuneParameterSnapshot autotuneParameterSnapshot)
        {
            _connectViewHost = connectViewHost;
            _nvRamSaveCommand = _connectViewHost.CommandManager.GetCommandByName("NVRamSaveCommand");
            Parameters = autotuneParameterSnapshot.Parameters;
            // Undo is enabled only while it has not yet run and the NV RAM save can execute. Save
            // below shares only the NV RAM condition.
            _undoCommand = new DelegateCommand(UndoCommandImp, UndoCommandCanExecute);
            SaveCommand = new DelegateCommand(SaveCommandImp, NvRamSaveCommandCanExecute);
            // Completing touches no device state and only moves the step to RunOk.
            CompletedCommand = new DelegateCommand(() => { State = StepState.RunOk; });
            _userProgramStatusService = new UserProgramStatusService(connectViewHost);
            // Subscribed through the weak-event manager and filtered to the "UserPrograms"
            // property, so only that change reaches UserPrograms_OnPropertyChanged.
            PropertyChangedEventManager.AddHandler(_userProgramStatusService, UserPrograms_OnPropertyChanged,
                "UserPrograms");

            ViewModel = new EndStepViewModel(this, connectViewHost);
        }

        internal IEnumerable<ICachedParameter2> Parameters { get; }
        public ICommand UndoCommand => _undoCommand;

        public ICommand SaveCommand { get; }

        public ICommand CompletedCommand { get; }

        public bool UndoCommandExecuted
        {
            get { return _undoCommandExecuted; }
            private set
            {
                // The callback makes undo re-query CanExecute, which reads this flag.
                SetProperty(ref _undoCommandExecuted, value, nameof(UndoCommandExecuted),
                    () => { _undoCommand.RaiseCanExecuteChanged(); });
            }
        }

        public StepStatus Status
        {
            // Reported as NotRunning whatever the State is.
            get { return StepStatus.NotRunning; }
        }

        public StepState State
        {
            get { return _state; }
            private set { SetProperty(ref _state, value, nameof(State)); }
        }

        /// <summary>
        /// Each activation returns the step to NotRun and re-enables undo, so entering the step
        /// again offers a fresh choice.
        /// </summary>
        public void Activate()
        {
            State = StepState.NotRun;
            UndoCommandExecuted = false;
        }

        public void Deactivate()
        {
        }

        public IStepViewModel ViewModel { get; }

        private void UndoCommandImp()
        {
            // The flag is set first, so undo is disabled before the parameter writes and the save
            // begin.
            UndoCommandExecuted = true;
            foreach (var p in Parameters)
            {
                // Each snapshot entry is looked up on the device by name. A name with no matching
                // device parameter yields null, and the null-conditional call skips it.
                var parameter = _connectViewHost.Device.UnderlyingDevice.Parameter(p.Name);
                parameter?.SetValue(p.OriginalValue);
            }

            // The save runs after all writes, so the restored values are the ones persisted.
            NvRamSaveCommandExecute();
        }

        private bool UndoCommandCanExecute()
        {
            return UndoCommandExecuted == false && NvRamSaveCommandCanExecute();
        }

        private void SaveCommandImp()
        {
            foreach (var p in Parameters)
            {
                var parameter = _connectViewHost.Device.UnderlyingDevice.Parameter(p.Name);
                parameter?.SetValue(p.Value);
            }

            NvRamSaveCommandExecute();
        }

        private void NvRamSaveCommandExecute()
        {
            // The underlying device is the command parameter here and in CanExecute below.
            _nvRamSaveCommand.Execute(_connectViewHost.Device.UnderlyingDevice);
        }

        private bool NvRamSaveCommandCanExecute()
        {
            return _nvRamSaveCommand.CanExecute(_connectViewHost.Device.UnderlyingDevice);
        }

        public IOrderedEnumerable<IUserProgramStatus> UserPrograms
        {
            get
            {
                // Only slots holding a program are kept, sorted by slot number. For example,
                // programs in slots 3 and 1 come out as 1 then 3. The query is rebuilt on every
                // read.
                return _userProgramStatusService.UserPrograms.Where(s => s.HasUserProgram).OrderBy(s => s.SlotNumber);
            }
        }

        public ICommand RunCommand
        {
            get
            {
                // A new command is built on every read. Its parameter is the program status row to
                // start.
                return new DelegateCommand<IUserProgramStatus>(StartUserProgram);
            }
        }

        public ICommand StopCommand
        {
            get
            {
                return new DelegateCommand<IUserProgramStatus>(StopUserProgram);
            }
        }

        private void StartUserProgram(IUserProgramStatus userProgramStatus)
        {
            userProgramStatus.Start();
        }

        private void StopUserProgram(IUserProgramStatus userProgramStatus)
        {
            userProgramStatus.Stop();
        }

        private void UserPrograms_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises the change under this step's own property name, so views bound here
            // re-read the filtered, ordered list.
            RaisePropertyChanged("UserPrograms");
        }
    }
}
