/*
 * Base for step view models. It mirrors the step's IsCurrent and IsLast values and re-raises their
 * change notifications under the same names, so bindings on the view model refresh when the step
 * changes. The subscriptions go through PropertyChangedEventManager, which holds the handlers
 * weakly, so the step does not keep the view model alive. Derived classes set StepName.
 */
using System.ComponentModel;
using FenveZa.SDK.Extensions.Controls.Autotune.Steps;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.SDK.Extensions.Controls.Autotune.ViewModels
{
    public abstract class StepViewModelBase : BindableBase
    {
        private readonly IStep _step;

        protected StepViewModelBase(IStep step)
        {
            _step = step;
            PropertyChangedEventManager.AddHandler(_step, StepOnPropertyChanged, "IsCurrent");
            PropertyChangedEventManager.AddHandler(_step, StepOnPropertyChanged, "IsLast");
        }

        private void StepOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsCurrent")
            {
                RaisePropertyChanged("IsCurrent");
            }
            if (e.PropertyName == "IsLast")
            {
                RaisePropertyChanged("IsLast");
            }
        }

        public bool IsCurrent
        {
            get { return _step.IsCurrent; }
        }

        public bool IsLast
        {
            get { return _step.IsLast; }
        }

        public string StepName { get; protected set; }
    }
}
