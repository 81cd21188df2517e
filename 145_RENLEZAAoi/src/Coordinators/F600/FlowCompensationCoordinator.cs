/*
 * Drives a flow compensation setup page. It mirrors a Yes/No/Not-selected choice into the cached
 * flow compensation enable parameter. It also exposes the diagram parameter models and a
 * number-of-pumps selector whose range depends on the pump control type. Both model sets are built
 * by the parameter model factory on first read and cached in fields. A change of the user unit
 * symbol clears the diagram cache, so the next read rebuilds it with the new symbol. A change to
 * the number-of-pumps parameter value only raises a notification for NumberOfPumpsModel.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.F600.Cascade;
using RENLEZA.Aoi.Fields.F600.FlowCompensation;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Settings.UserUnit;

namespace RENLEZA.Aoi.Coordinators.F600
{
    public class FlowCompensationCoordinator : CoordinatorBase, IFlowCompensationCoordinator
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IPumpConfiguration _pumpConfiguration;
        private readonly IUserUnitSetting _userUnitSetting;
        private readonly IParameter _flowCompensationEnableParameter;

        /// <summary>
        /// Holds -1, 0 or 1 as the property comment describes. It starts from the enable
        /// parameter's value, or 0 when that parameter is not found.
        /// </summary>
        private long _isFlowCompensationRequired;
        private IEnumerable<IParameterModel> _diagramModels;
        private IParameterModel _numberOfPumpsModel;

        public FlowCompensationCoordinator(ICachedParameterRepository cachedParameterRepository,
            IParameterModelFactory parameterModelFactory,
            IPumpConfiguration pumpConfiguration,
            IUserUnitSetting userUnitSetting)
        {
            _parameterModelFactory = parameterModelFactory;
            _pumpConfiguration = pumpConfiguration;
            _userUnitSetting = userUnitSetting;

            _userUnitSetting.PropertyChanged += UserUnitSettingOnPropertyChanged;

            _flowCompensationEnableParameter = cachedParameterRepository.Parameter(FlowCompensationEnable.CmdqFlowCompensationEnable);
            // Assigned to the field rather than the property, so construction does not run
            // IsFlowCompensationRequiredOnChanged and write the value back.
            _isFlowCompensationRequired = _flowCompensationEnableParameter?.Value.AsLong ?? 0;

            // Only changes to this parameter's Value property are acted on; see
            // NumberOfPumpsParameterOnPropertyChanged.
            cachedParameterRepository.Parameter(NumberOfPumpsField.CmdqNumberOfPumps)
                .PropertyChanged += NumberOfPumpsParameterOnPropertyChanged;
        }

        /// <summary>
        /// -1 = Not Selected;
        /// 0 = No;
        /// 1 = Yes
        /// </summary>
        public long IsFlowCompensationRequired
        {
            get => _isFlowCompensationRequired;
            set => SetProperty(ref _isFlowCompensationRequired, value, IsFlowCompensationRequiredOnChanged);
        }

        public bool FlowCompensationSetupApplicable => IsFlowCompensationRequired == 1;

        public IEnumerable<IParameterModel> DiagramModels
        {
            get
            {
                var diagramModels = _diagramModels;
                if (diagramModels != null)
                {
                    return diagramModels;
                }

                // ToList materialises the models, so the unit symbols set below stay on the same
                // instances that are cached and returned.
                var models = _parameterModelFactory.Build<FlowCompensationDiagram>().ToList();

                var paramsToUpdate = new[] {
                    FlowCompensationDiagram.CmdqFlowCompensationNoFlowSetpoint,
                    FlowCompensationDiagram.CmdqFlowCompensationWorkingSetpoint
                };

                // Only the no-flow and working setpoints take the user's selected unit symbol.
                // Models are matched by Name against the enum member's string form.
                foreach (IParameterModel iterParameterModel in models.Where(
                    m => paramsToUpdate.Any(p => m.Name == p.ToString())))
                {
                    iterParameterModel.UnitSymbol = _userUnitSetting.UserUnitSelectedSymbol;
                }

                return _diagramModels = models;
            }
        }

        public IParameterModel NumberOfPumpsModel
        {
            get
            {
                IParameterModel tempParameterModel = _numberOfPumpsModel;
                if (_numberOfPumpsModel != null)
                {
                    return tempParameterModel;
                }

                // Starts from the field's own maximum, which Cascade and any unlisted control type
                // keep.
                IParameterModel tempParameter = _parameterModelFactory.Build<NumberOfPumpsField>(NumberOfPumpsField.CmdqNumberOfPumps).First();
                long maxPumps = tempParameter.Maximum.AsLong;
                int firstNumber = 1;

                // For example, with a field maximum of 4, SinglePump gives All, 1; MultiLeader
                // gives All, 2, 3; Cascade gives All, 2, 3, 4; and any other type gives All, 1, 2,
                // 3, 4.
                switch (_pumpConfiguration.CurrentPumpControlType)
                {
                    case PumpControlType.SinglePump:
                        maxPumps = 1;
                        break;
                    case PumpControlType.MultiLeader:
                        firstNumber = 2;
                        maxPumps = 3;
                        break;
                    case PumpControlType.Cascade:
                        firstNumber = 2;
                        break;
                }

                // Value 0, captioned with the All resource, is always the first entry. The loop
                // adds nothing when firstNumber exceeds maxPumps, for example Cascade with a
                // maximum below 2.
                var pumpRange = new List<NullableKeyValuePair<long, string>>
                {
                    new NullableKeyValuePair<long, string>(0, Resources.All)
                };

                for (long i = firstNumber; i <= maxPumps; i++)
                {
                    pumpRange.Add(new NullableKeyValuePair<long, string>(i, i.ToString()));
                }

                // The caption list and the Enum type turn the numeric field into a choice among
                // exactly these entries.
                tempParameter.OverrideMnemonicCaptionList(pumpRange);
                tempParameter.OverrideType(ParameterType.Enum);

                return _numberOfPumpsModel = tempParameter;
            }
        }

        public bool NumberOfPumpsSetupApplicable => _pumpConfiguration.CurrentPumpControlType != PumpControlType.SinglePump;

        /// <summary>
        /// Update the Flow Compensation parameter when selection changes.
        /// </summary>
        private void IsFlowCompensationRequiredOnChanged()
        {
            // A value of 0 writes 0 and any other value writes 1. Nothing is written when the
            // enable parameter was not found.
            _flowCompensationEnableParameter?.SetValue((PValue)(IsFlowCompensationRequired == 0 ? 0 : 1));
            RaisePropertyChanged(nameof(FlowCompensationSetupApplicable));
        }

        /// <summary>
        /// Force the diagram parameter models to reload when the selected user unit symbol changes.
        /// </summary>
        private void UserUnitSettingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(nameof(UserUnitSetting.UserUnitSelectedSymbol), e.PropertyName))
            {
                // Clearing the cache makes the next DiagramModels read rebuild the models with the
                // new symbol.
                _diagramModels = null;
                RaisePropertyChanged("DiagramModels");
            }
        }

        private void NumberOfPumpsParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                // The cached model is kept; only listeners are told to re-read it.
                RaisePropertyChanged("NumberOfPumpsModel");
            }
        }
    }
}
