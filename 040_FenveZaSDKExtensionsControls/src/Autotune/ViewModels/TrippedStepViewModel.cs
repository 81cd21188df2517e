/*
 * Exposes a TrippedStep's triggered conditions, its commands and its current trip and sub-trip
 * parameters to the view, formatting the two parameters into display messages. It listens to every
 * property change on the step and translates the changed name. A parameter change becomes a change
 * of the matching message property, and other names are re-raised unchanged. The messages are
 * computed on each read, so a change notification is enough to refresh them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions;
using FenveZa.SDK.Extensions.Controls.Autotune.Steps;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;

namespace FenveZa.SDK.Extensions.Controls.Autotune.ViewModels
{
    internal class TrippedStepViewModel : StepViewModelBase, IStepViewModel
    {
        private readonly TrippedStep _trippedStep;

        public TrippedStepViewModel(TrippedStep trippedStep) : base(trippedStep)
        {
            _trippedStep = trippedStep;

            StepName = SR.TrippedStepViewModel_StepName;
            // An empty property name subscribes to all property changes of the step, not to one
            // named property.
            PropertyChangedEventManager.AddHandler(_trippedStep, TrippedStepHandler, "");
        }

        public bool HasTriggeredConditions
        {
            get { return _trippedStep.HasTriggeredConditions; }
        }

        public IEnumerable<ICondition> TriggeredConditions
        {
            get { return _trippedStep.TriggeredConditions; }
        }

        public ICommand ReturnCommand => _trippedStep.ReturnCommand;

        public ICommand ResetCommand => _trippedStep.ResetCommand;

        public ICommand TripLogCommand => _trippedStep.TripLogCommand;

        public string CurrentTripMessage => GetTripMessage(_trippedStep.CurrentTripParameter);

        public string CurrentSubTripMessage => GetSubTripMessage(_trippedStep.CurrentSubTripParameter);

        private string GetTripMessage(IParameter parameter)
        {
            var message = "";
            if (parameter != null)
            {
                var tripText = parameter.MnemonicCaption;
                // A trip value of zero shows the unknown-trip text. Otherwise the value and
                // caption fill the format; for example, a value of 5 passes 5 and the parameter's
                // caption.
                message = parameter.GetValue().AsInt == 0 ? SR.TrippedStep_OnTrip_UnknownTrip : String.Format(SR.TrippedStep_OnTrip_TripTextFormatter, parameter.GetValue().AsInt, tripText);
            }
            return message;
        }

        private string GetSubTripMessage(IParameter parameter)
        {
            var message = "";
            if (parameter != null)
            {
                var tripText = parameter.MnemonicCaption;
                // Unlike the trip message, a sub-trip value of zero yields an empty string, so
                // nothing is shown for it.
                message = parameter.GetValue().AsInt == 0 ? "" : String.Format(SR.TrippedStep_OnSubTrip_SubTripTextFormatter, parameter.GetValue().AsInt, tripText);
            }
            return message;
        }

        private void TrippedStepHandler(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "HasTriggeredConditions")
            {
                RaisePropertyChanged("HasTriggeredConditions");
            }
            else if (e.PropertyName == "CurrentTripParameter")
            {
                RaisePropertyChanged("CurrentTripMessage");
            }
            else if (e.PropertyName == "CurrentSubTripParameter")
            {
                RaisePropertyChanged("CurrentSubTripMessage");
            } else
            {
                // Any other name, including IsCurrent and IsLast, is forwarded as it is, so the
                // matching view model properties update.
                RaisePropertyChanged(e.PropertyName);
            }
        }
    }
}
