/*
 * Builds the frequency setup page's four parameter groups (speed detection, additional open-loop
 * control, spin-start boost and catch motor) and keeps the spin-start boost group's visibility in
 * step with the catch-a-spinning-motor setting. Each group comes from the same three steps: the
 * parameter factory builds models for the fields of an enum, the content factory wraps them, and
 * AutoMapper turns the result into a view model. The constructor then subscribes to the
 * catch-motor parameter so the visibility flag follows its value. When the connected device is in
 * open-loop mode, it also swaps the captions of four speed-detection parameters for frequency
 * wording.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;

namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    public sealed class FrequencyPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Device mode value that turns on the caption swap in UpdateParameterModelsForOpenLoop;
        /// any other mode keeps the captions the factories produced.
        /// </summary>
        private const long OpenLoopMode = 1;

        private IParameterContentViewModel _additionalOpenLoopControlModel;
        private IParameterContentViewModel _catchMotorModel;
        private IParameterContentViewModel _spinStartBoostModel;        
        private IParameterContentViewModel _speedDetectionModel;
        /// <summary>
        /// True only while the catch-a-spinning-motor value is above zero; stays false if that
        /// parameter can't be found.
        /// </summary>
        private bool _spinStartBoostModelVisible;

        /// <summary>
        /// Pairs a parameter Name (key) with its replacement caption (value); a key that matches no
        /// speed-detection parameter is simply skipped.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _parameterPairs =
            new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("AtSpeedLowerLimit", Properties.Resources.FrequencySetupViewModel_At_Frequency_Lower_Limit),
                new KeyValuePair<string, string>("AtSpeedUpperLimit", Properties.Resources.FrequencySetupViewModel_At_Frequency_Upper_Limit),
                new KeyValuePair<string, string>("OverSpeedThreshold", Properties.Resources.FrequencySetupViewModel_Over_Frequency_Threshold),
                new KeyValuePair<string, string>("ZeroSpeedThreshold", Properties.Resources.FrequencySetupViewModel_Zero_Frequency_Threshold),
            };

        public FrequencyPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IParameterModelFactory parameterModelFactory,
            IMapper mapper,
            IParameterContentModelFactory parameterContentModelFactory) : base(aggregateService)
        {
            // SpeedDetectionModel must exist before UpdateParameterModelsForOpenLoop runs at the
            // end of the constructor, since that method only relabels its parameters.
            SpeedDetectionModel = CreateParameterContentViewModel<FrequencySetupViewSpeedDetectionField>(parameterModelFactory, parameterContentModelFactory, mapper);
            AdditionalOpenLoopControlModel = CreateParameterContentViewModel<FrequencySetupViewAdditionalOpenLoopControlField>(parameterModelFactory, parameterContentModelFactory, mapper);
            SpinStartBoostModel = CreateParameterContentViewModel<FrequencySetupViewSpinStartBoostField>(parameterModelFactory, parameterContentModelFactory, mapper);
            CatchMotorModel = CreateParameterContentViewModel<RpmSetupViewCatchMotorField>(parameterModelFactory, parameterContentModelFactory, mapper);
            // If the model or the parameter is missing, no handler is attached and
            // SpinStartBoostModelVisible keeps its default of false.
            var catchASpinningMotor = CatchMotorModel?.GetParameterViewModel(RpmSetupViewCatchMotorField.CatchASpinningMotor);
            if (catchASpinningMotor != null)
            {
                catchASpinningMotor.PropertyChanged += CatchMotorValue_OnValueChanged;
                // Sets the starting visibility, since the handler only fires on later changes: a
                // value of 1 shows the boost group, while 0 hides it.
                SpinStartBoostModelVisible = catchASpinningMotor.Value.AsInt > 0;
            }
            // Runs once, during construction; a mode change afterwards doesn't relabel anything.
            UpdateParameterModelsForOpenLoop(aggregateService.ConnectDevice);
        }

        public IParameterContentViewModel AdditionalOpenLoopControlModel
        {
            get { return _additionalOpenLoopControlModel; }
            set { SetProperty(ref _additionalOpenLoopControlModel, value); }
        }

        public IParameterContentViewModel CatchMotorModel
        {
            get { return _catchMotorModel; }
            set { SetProperty(ref _catchMotorModel, value); }
        }

        public IParameterContentViewModel SpinStartBoostModel
        {
            get { return _spinStartBoostModel; }
            set { SetProperty(ref _spinStartBoostModel, value); }
        }

        public IParameterContentViewModel SpeedDetectionModel
        {
            get { return _speedDetectionModel; }
            set { SetProperty(ref _speedDetectionModel, value); }
        }

        public bool SpinStartBoostModelVisible
        {
            get { return _spinStartBoostModelVisible; }
            // Private setter: only the constructor and the catch-motor change handler set this
            // flag.
            private set { SetProperty(ref _spinStartBoostModelVisible, value); }
        }

        /// <summary>
        /// Reads the value from the current CatchMotorModel rather than from sender, and falls back
        /// to hidden when the lookup returns null.
        /// </summary>
        private void CatchMotorValue_OnValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var parameter = CatchMotorModel?.GetParameterViewModel(RpmSetupViewCatchMotorField.CatchASpinningMotor);
            if (parameter == null)
            {
                SpinStartBoostModelVisible = false;
            }
            else
            {
                SpinStartBoostModelVisible = parameter.Value.AsInt > 0;
            }
        }

        private void UpdateParameterModelsForOpenLoop(IConnectDevice connectDevice)
        {
            // Returns early for every mode except open loop, so captions change only when
            // Mode.Value equals 1.
            if (connectDevice.Mode.Value != OpenLoopMode)
                return;

            if (SpeedDetectionModel == null)
                return;

            foreach (var pair in _parameterPairs)
            {
                // Names are matched by exact, case-sensitive comparison, and only the first
                // parameter with that name is relabeled.
                var param = SpeedDetectionModel.Parameters.FirstOrDefault(
                    p => string.Equals(p.Name, pair.Key));
                if (param != null)
                {
                    param.Caption = pair.Value;
                }
            }
        }

        /// <summary>
        /// The enum type T selects which fields the parameter factory builds; the same three steps
        /// are repeated for each group.
        /// </summary>
        private static IParameterContentViewModel CreateParameterContentViewModel<T>(
            IParameterModelFactory parameterModelFactory, IParameterContentModelFactory parameterContentModelFactory, IMapper mapper) where T : Enum
        {
            var parameterModels = parameterModelFactory.Build<T>().ToList();
            var parameterContentModel = parameterContentModelFactory.Build(parameterModels);
            return mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }
    }
}
