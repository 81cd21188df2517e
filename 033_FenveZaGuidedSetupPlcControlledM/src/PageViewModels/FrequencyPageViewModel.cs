/*
 * Builds a page view model that holds four parameter panels, each made from an enum of fields by
 * the parameter model factory and mapped by AutoMapper to a content view model. The constructor
 * builds the panels first, then subscribes to the catch-motor parameter, then adjusts captions,
 * because both later steps read the panels back through their properties. Changes on the
 * catch-motor parameter drive SpinStartBoostModelVisible. When the connected device's Mode value
 * is 1, captions of matching speed-detection parameters are swapped for the resource strings in
 * _parameterPairs.
 */
using AutoMapper;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.Parameters;
using System.Linq;
using Factory = FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using ViewModel = FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    public sealed class FrequencyPageViewModel : PageViewModelBase
    {
        private ViewModel.IParameterContentViewModel _additionalOpenLoopControlModel;
        private ViewModel.IParameterContentViewModel _catchMotorModel;
        private ViewModel.IParameterContentViewModel _spinStartBoostModel;
        private ViewModel.IParameterContentViewModel _speedDetectionModel;
        private bool _spinStartBoostModelVisible;

        /// <summary>
        /// Maps a parameter Name to the caption it gets when Mode is 1; names with no matching
        /// parameter are skipped without error.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _parameterPairs = new List<KeyValuePair<string, string>>
        {
            new KeyValuePair<string, string>("AtSpeedLowerLimit", Resources.FrequencySetupViewModel_At_Frequency_Lower_Limit),
            new KeyValuePair<string, string>("AtSpeedUpperLimit", Resources.FrequencySetupViewModel_At_Frequency_Upper_Limit),
            new KeyValuePair<string, string>("OverSpeedThreshold", Resources.FrequencySetupViewModel_Over_Frequency_Threshold),
            new KeyValuePair<string, string>("ZeroSpeedThreshold", Resources.FrequencySetupViewModel_Zero_Frequency_Threshold)
        };

        public FrequencyPageViewModel(IPageViewModelAggregateService aggregateService, Factory.IParameterModelFactory parameterModelFactory, IMapper mapper, IParameterContentModelFactory parameterContentModelFactory) : base(aggregateService)
        {
            // Each panel is built independently, so a field enum that yields no parameters still
            // gives a panel, only an empty one.
            SpeedDetectionModel = GetViewModel<FrequencySetupViewSpeedDetectionField>(parameterModelFactory, mapper, parameterContentModelFactory);
            AdditionalOpenLoopControlModel = GetViewModel<FrequencySetupViewAdditionalOpenLoopControlField>(parameterModelFactory, mapper, parameterContentModelFactory);
            SpinStartBoostModel = GetViewModel<FrequencySetupViewSpinStartBoostField>(parameterModelFactory, mapper, parameterContentModelFactory);
            CatchMotorModel = GetViewModel<RpmSetupViewCatchMotorField>(parameterModelFactory, mapper, parameterContentModelFactory);

            // If CatchMotorModel is null or lacks the CatchASpinningMotor parameter, nothing is
            // subscribed and SpinStartBoostModelVisible stays at its default false.
            var value = CatchMotorModel?.GetParameterViewModel(RpmSetupViewCatchMotorField.CatchASpinningMotor);
            if (value != null)
            {
                value.PropertyChanged += CatchMotorValue_OnValueChanged;
                // Called once by hand to set the starting visibility; passing null args works
                // because the handler never reads them.
                CatchMotorValue_OnValueChanged(value, null);
            }

            // Must run after SpeedDetectionModel is assigned, since the caption lookup goes
            // through that property.
            UpdateParameterModelsForOpenLoop(aggregateService.ConnectDevice);
        }

        public ViewModel.IParameterContentViewModel AdditionalOpenLoopControlModel
        {
            get => _additionalOpenLoopControlModel;
            set => SetProperty(ref _additionalOpenLoopControlModel, value);
        }

        public ViewModel.IParameterContentViewModel CatchMotorModel
        {
            get => _catchMotorModel;
            set => SetProperty(ref _catchMotorModel, value);
        }

        public ViewModel.IParameterContentViewModel SpinStartBoostModel
        {
            get => _spinStartBoostModel;
            set => SetProperty(ref _spinStartBoostModel, value);
        }

        public ViewModel.IParameterContentViewModel SpeedDetectionModel
        {
            get => _speedDetectionModel;
            set => SetProperty(ref _speedDetectionModel, value);
        }

        /// <summary>
        /// Only the catch-motor handler sets this, through the private setter.
        /// </summary>
        public bool SpinStartBoostModelVisible
        {
            get => _spinStartBoostModelVisible;
            private set => SetProperty(ref _spinStartBoostModelVisible, value);
        }

        /// <summary>
        /// Ignores sender and args and looks the parameter up again through CatchMotorModel, so it
        /// reacts the same to any property change and to the direct call in the constructor.
        /// </summary>
        private void CatchMotorValue_OnValueChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var value = CatchMotorModel?.GetParameterViewModel(RpmSetupViewCatchMotorField.CatchASpinningMotor);
            if (value == null)
            {
                SpinStartBoostModelVisible = false;
                return;
            }

            // Visible only for a positive integer value: 0 or -1 hides the boost panel, 1 or 2
            // shows it.
            SpinStartBoostModelVisible = value.Value.AsInt > 0;
        }

        private void UpdateParameterModelsForOpenLoop(IConnectDevice connectDevice)
        {
            // Any Mode other than 1, e.g. 0, leaves the default captions untouched.
            if (connectDevice.Mode.Value != 1)
            {
                return;
            }

            if (SpeedDetectionModel == null)
            {
                return;
            }

            foreach (var pair in _parameterPairs)
            {
                // Match is exact and case-sensitive on Name, and only the first match is renamed.
                var parameter = SpeedDetectionModel.Parameters.FirstOrDefault(p => string.Equals(p.Name, pair.Key));
                if (parameter != null)
                {
                    parameter.Caption = pair.Value;
                }
            }
        }

        /// <summary>
        /// T is limited to enums; the factory builds one parameter model per field it takes from T,
        /// the list is materialized, wrapped in a content model with empty strings and a null
        /// argument, then mapped to the view model interface.
        /// </summary>
        private static ViewModel.IParameterContentViewModel GetViewModel<T>(Factory.IParameterModelFactory parameterModelFactory, IMapper mapper, IParameterContentModelFactory parameterContentModelFactory) where T : System.Enum
        {
            List<IParameterModel> parameterModels = parameterModelFactory.Build<T>().ToList();
            IParameterContentModel contentModel = parameterContentModelFactory.Build(parameterModels, string.Empty, string.Empty, null);
            return mapper.Map<ViewModel.IParameterContentViewModel>(contentModel);
        }
    }
}
