/*
 * Presents a SafetyStep by summarising the current autotune configuration as caption and value
 * pairs and forwarding the step's triggered preconditions, disclaimer and commands. Every step
 * change is re-raised under the same name, and every configuration change refreshes the summary.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.Autotune.Steps;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using FenveZa.SDK.Extensions.Controls.Autotune.Types;

namespace FenveZa.SDK.Extensions.Controls.Autotune.ViewModels
{
    public class SafetyStepViewModel : StepViewModelBase, IStepViewModel, INotifyPropertyChanged
    {
        private readonly SafetyStep _safetyStep;
        private readonly IConfiguration _configuration;

        public SafetyStepViewModel(SafetyStep safetyStep, IConfiguration configuration) : base(safetyStep)
        {
            _safetyStep = safetyStep;
            _configuration = configuration;
            StepName = SR.SafetyStepViewModel_StepName;

            System.ComponentModel.PropertyChangedEventManager.AddHandler(safetyStep, SafetyStepOnPropertyChanged, "");
            System.ComponentModel.PropertyChangedEventManager.AddHandler(configuration, ConfigurationOnPropertyChanged, "");
        }

        private void ConfigurationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every configuration property change, whatever its name, refreshes the summary,
            // because both the type entry and the direction entry depend on the configuration.
            RaisePropertyChanged(nameof(CurrentConfiguration));
        }

        private void SafetyStepOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raised unchanged, so the forwarding properties below must keep the same names as
            // the step's properties for bindings to update.
            RaisePropertyChanged(e.PropertyName);
        }
        
        /// <summary>
        /// Written as an iterator, so the pairs are recomputed from the configuration each time a
        /// binding enumerates it. For example, a rotating type with Value 0 and Direction.Forward
        /// yields only the direction pair, while a non-rotating type with Value 2 yields only the
        /// type pair.
        /// </summary>
        public IEnumerable<KeyValuePair<string,string>> CurrentConfiguration
        {
            get
            {
                // A type value of zero or below is left out of the summary.
                if (_configuration.Type.Value > 0)
                    yield return new KeyValuePair<string, string>(SR.SafetyStepViewModel_CurrentConfiguration_Type,_configuration.Type.Caption);

                if (_configuration.Type is IRotatingAutotuneType type)
                {
                    string directionString = SR.Unknown;
                    // Any direction other than Forward or Reverse keeps the Unknown label.
                    switch (type.Direction)
                    {
                        case Direction.Forward:
                            directionString = SR.Forward;
                            break;
                        case Direction.Reverse:
                            directionString = SR.Reverse;
                            break;
                    }
                    yield return new KeyValuePair<string, string>(SR.SafetyStepViewModel_CurrentConfiguration_Direction,directionString);
                }
            }
        }
        public bool HasTriggeredErrorPrecondition => _safetyStep.HasTriggeredErrorPrecondition;
        public IEnumerable<IErrorCondition> TriggeredErrorPreconditions => _safetyStep.TriggeredErrorPreconditions;

        public bool HasTriggeredInformationPrecondition => _safetyStep.HasTriggeredInformationPrecondition;
        public IEnumerable<IInformationCondition> TriggeredInformationPreconditions => _safetyStep.TriggeredInformationPreconditions;
        public ICommand AcceptDisclaimerCommand => _safetyStep.AcceptDisclaimerCommand;
        public bool AcceptDisclaimerCommandEnabled => _safetyStep.AcceptDisclaimerCommandEnabled;
        public ICommand RejectConfigurationCommand => _safetyStep.RejectConfigurationCommand;
        public string Disclaimer => _safetyStep.Disclaimer;
    }
}
