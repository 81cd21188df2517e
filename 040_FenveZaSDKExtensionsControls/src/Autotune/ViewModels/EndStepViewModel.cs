/*
 * Exposes an EndStep to the view by passing its commands, cached parameters and ordered user
 * program statuses straight through. It also relays the step's change notifications for the undo
 * state and the user program list under the view model's own property names.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions;
using FenveZa.SDK.Extensions.Controls.Autotune.Functions.UserPrograms;
using FenveZa.SDK.Extensions.Controls.Autotune.Steps;

namespace FenveZa.SDK.Extensions.Controls.Autotune.ViewModels
{
    public class EndStepViewModel : StepViewModelBase, IStepViewModel, INotifyPropertyChanged, IStartStopUserPrograms
    {
        private readonly EndStep _step;

        public EndStepViewModel(EndStep step, IConnectViewHost connectViewHost) : base(step)
        {
            _step = step;
            StepName = FenveZa.SDK.Extensions.Controls.Autotune.Strings.SR.EndStepViewModel_StepName;
            // Weak subscription to all of the step's property changes; Handler filters out the two
            // it forwards.
            System.ComponentModel.PropertyChangedEventManager.AddHandler(step, Handler, "");
        }

        private void Handler(object sender, PropertyChangedEventArgs e)
        {
            // Only these two are relayed here; the command and Parameters properties read the step
            // whenever a binding asks, but this handler raises no notification for them.
            if (e.PropertyName == nameof(EndStep.UndoCommandExecuted))
                RaisePropertyChanged(nameof(UndoCommandExecuted));

            if (e.PropertyName == nameof(EndStep.UserPrograms))
                RaisePropertyChanged(nameof(UserPrograms));
        }

        public ICommand UndoParametersCommand => _step.UndoCommand;
        public bool UndoCommandExecuted => _step.UndoCommandExecuted;
        public ICommand SaveParametersCommand => _step.SaveCommand;
        public ICommand CompletedCommand => _step.CompletedCommand;
        public IEnumerable<ICachedParameter> Parameters => _step.Parameters;
        public IOrderedEnumerable<IUserProgramStatus> UserPrograms => _step.UserPrograms;
        public ICommand RunCommand => _step.RunCommand;
        public ICommand StopCommand => _step.StopCommand;
    }
}
