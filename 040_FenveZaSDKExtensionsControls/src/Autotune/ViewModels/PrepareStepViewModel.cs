/*
 * Presents a PrepareStep with a fixed localized name and message, and passes the step's cancel
 * command through to the view.
 */
using System.ComponentModel;
using System.Windows.Input;
using FenveZa.SDK.Extensions.Controls.Autotune.Steps;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;

namespace FenveZa.SDK.Extensions.Controls.Autotune.ViewModels
{
    internal class PrepareStepViewModel : StepViewModelBase, IStepViewModel, INotifyPropertyChanged
    {
        private readonly PrepareStep _prepareStep;

        public PrepareStepViewModel(PrepareStep prepareStep) : base(prepareStep)
        {
            _prepareStep = prepareStep;
            StepName = SR.PrepareStepViewModel_StepName;
        }

        /// <summary>
        /// Read once from the resources when the view model is constructed.
        /// </summary>
        public string Message { get; } = SR.PrepareStepViewModel_Message;
        public ICommand CancelCommand => _prepareStep.CancelCommand;
    }
}
