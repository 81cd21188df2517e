/*
 * Builds the parameter groups for an encoder's AMC freeze setup (slave freeze select, F1 and F2
 * configuration, and common source and mode) and keeps their visibility in step with parameter
 * values. Initialize must be called after construction. It builds each group from an enum through
 * the two factories, maps it to a view model with AutoMapper, relabels some parameters as enums
 * with fixed captions and subscribes to value changes. The slave-freeze select value decides
 * whether the F1 or the F2 group shows and resets the other to defaults. A trigger-source value of
 * 4 on either group shows the common source and mode groups, and any other value resets them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AutoMapper;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.Encoder;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.ViewModels.Parameter;
using FenveZa.Common.Utils.General;
using FenveZa.Common.WPFUserControls;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Enum = System.Enum;

namespace RENLEZA.Aoi.ViewModels.PlcCm
{
    public sealed class HomingFreezeConfigurationControlViewModel : BindableBase, IHomingFreezeConfigurationControlViewModel
    {
        #region enum

        // ReSharper disable InconsistentNaming
        private enum AmcFreeze
        {
            // ReSharper disable once UnusedMember.Local
            F1,
            F2
            // ReSharper restore UnusedMember.Local
        }

        /// <summary>
        /// Supplies captions P1 and P2 for position-source values 0 and 1.
        /// </summary>
        private enum AmcFreezePosition
        {
            // ReSharper disable once UnusedMember.Local
            P1,
            P2
            // ReSharper restore UnusedMember.Local
        }
        // ReSharper restore InconsistentNaming

        #endregion enum

        #region Private fields

        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        /// <summary>
        /// Resolves a parameter by its enum member name. The visibility checks read the current
        /// select and trigger values through it rather than from the groups.
        /// </summary>
        private readonly Func<string, IParameter> _findParameterByNameFunc;
        private readonly IParameterHelper _parameterHelper;
        private readonly IMapper _mapper;
        private IParameterContentViewModel _amcSlaveFreezeSelectParameters;
        private IParameterContentViewModel _amcSlaveFreezeSelectConfigF1Parameters;
        private IParameterContentViewModel _amcSlaveFreezeSelectConfigF2Parameters;
        private IParameterContentViewModel _amcSlaveFreezeSelectConfigSourceParameters;
        private IParameterContentViewModel _amcSlaveFreezeCommonFreezeModeParameters;
        /// <summary>
        /// Visibility flags published to the view. Only the two visibility methods assign them.
        /// </summary>
        private bool _amcSlaveFreezeSelectConfigF1ParametersVisible;
        private bool _amcSlaveFreezeSelectConfigF2ParametersVisible;
        private bool _amcSlaveFreezeSelectConfigSourceParametersVisible;

        #endregion Private fields
        public HomingFreezeConfigurationControlViewModel(
            IParameterModelFactory parameterModelFactory,
            IParameterContentModelFactory parameterContentModelFactory,
            Func<string, IParameter> findParameterByNameFunc,
            IParameterHelper parameterHelper,
            IMapper mapper)
        {
            _parameterModelFactory = parameterModelFactory;
            _parameterContentModelFactory = parameterContentModelFactory;
            _findParameterByNameFunc = findParameterByNameFunc;
            _parameterHelper = parameterHelper;
            _mapper = mapper;
        }
        /// <summary>
        /// Order matters. Both visibility methods dereference the F1, F2, source and mode view
        /// models, so every group must be built before they run.
        /// </summary>
        public void Initialize()
        {
            #region AmcSlaveFreezeSelectIndex

            void AmcSlaveFreeze()
            {
                var parameterContentModel = GetParameterContentModel<EncoderAdvancedAmcFreezeSlave>();

                // Only the first parameter of the slave group is relabeled. An empty group returns
                // early, leaving AmcSlaveFreezeSelectParameters null and unsubscribed.
                var parameterModel = parameterContentModel.Parameters.FirstOrDefault();
                if (parameterModel == null)
                {
                    return;
                }
                var list = new List<NullableKeyValuePair<long, string>>
                {
                    new NullableKeyValuePair<long, string>(0, AmcFreeze.F1.ToString()),
                    new NullableKeyValuePair<long, string>(1, AmcFreeze.F2.ToString())
                };
                // Values 0 and 1 get captions F1 and F2, and the parameter is treated as an enum.
                parameterModel.OverrideMnemonicCaptionList(list);
                parameterModel.OverrideType(ParameterType.Enum);
                AmcSlaveFreezeSelectParameters = GetParameterContentViewModel(() => parameterContentModel);
                // Subscribed after mapping. Each later Value change reruns the F1/F2 visibility
                // check.
                parameterModel.PropertyChanged += AmcSlaveFreezeValueChanged;
            }

            #endregion AmcSlaveFreezeSelectIndex

            #region AmcSlaveFreezeSelectConfigF1&F2

            void F1F2Parameters()
            {
                // Each call builds its group, relabels the position source and subscribes to the
                // trigger source.
                AmcSlaveFreezeSelectConfigF1Parameters = SetupF1F2<EncoderAdvancedAmcFreezeF1>(EncoderAdvancedAmcFreezeF1.F1FreezePositionSrc, EncoderAdvancedAmcFreezeF1.F1FreezeTriggerSrc);
                AmcSlaveFreezeSelectConfigF2Parameters = SetupF1F2<EncoderAdvancedAmcFreezeF2>(EncoderAdvancedAmcFreezeF2.F2FreezePositionSrc, EncoderAdvancedAmcFreezeF2.F2FreezeTriggerSrc);
            }

            #endregion AmcSlaveFreezeSelectConfigF1&F2

            #region AmcSlaveFreezeSelectionConfigSource

            void ConfigSourceParameters()
            {
                // The source group is passed as a method group and mapped unchanged. The mode
                // group is built separately because its first parameter gets relabeled.
                AmcSlaveFreezeSelectConfigSourceParameters = GetParameterContentViewModel(GetParameterContentModel<EncoderAdvancedAmcCommonFreeze>);

                var parameterContentModel = GetParameterContentModel<EncoderAdvancedAmcCommonFreezeMode>();

                var parameterModel = parameterContentModel.Parameters.FirstOrDefault();
                // An empty mode group is still mapped, just without relabeling.
                if (parameterModel != null)
                {
                    // Only values 8 to 15 are captioned. AmcSlaveFreezeConfigSetVisibility uses
                    // this list to move an out-of-list mode value to the first entry, 8.
                    var list = new List<NullableKeyValuePair<long, string>>
                    {
                        new NullableKeyValuePair<long, string>(8, "Source1 AND Source2"),
                        new NullableKeyValuePair<long, string>(9, "NOT(Source1) AND Source2 "),
                        new NullableKeyValuePair<long, string>(10, "Source1 AND NOT(Source2)"),
                        new NullableKeyValuePair<long, string>(11, "Source1 NOR Source2"),
                        new NullableKeyValuePair<long, string>(12, "Source1 NAND Source2 "),
                        new NullableKeyValuePair<long, string>(13, "NOT(Source1) NAND Source2 "),
                        new NullableKeyValuePair<long, string>(14, "Source1 NAND NOT(Source2)"),
                        new NullableKeyValuePair<long, string>(15, "Source1 OR Source2"),
                    };
                    parameterModel.OverrideMnemonicCaptionList(list);
                    parameterModel.OverrideType(ParameterType.Enum);
                }

                AmcSlaveFreezeCommonFreezeModeParameters = GetParameterContentViewModel(() => parameterContentModel);
            }

            #endregion AmcSlaveFreezeSelectionConfigSource

            AmcSlaveFreeze();
            F1F2Parameters();
            ConfigSourceParameters();

            // Initial pass sets visibility from the current values before any change event
            // arrives.
            AmcSlaveFreezeSelectionF1F2VisibilitySetter();
            AmcSlaveFreezeConfigSetVisibility();
        }

        public IParameterContentViewModel AmcSlaveFreezeSelectParameters
        {
            get => _amcSlaveFreezeSelectParameters;
            private set => SetProperty(ref _amcSlaveFreezeSelectParameters, value);
        }
        public IParameterContentViewModel AmcSlaveFreezeSelectConfigF1Parameters
        {
            get => _amcSlaveFreezeSelectConfigF1Parameters;
            private set => SetProperty(ref _amcSlaveFreezeSelectConfigF1Parameters, value);
        }
        public IParameterContentViewModel AmcSlaveFreezeSelectConfigF2Parameters
        {
            get => _amcSlaveFreezeSelectConfigF2Parameters;
            private set => SetProperty(ref _amcSlaveFreezeSelectConfigF2Parameters, value);
        }
        public IParameterContentViewModel AmcSlaveFreezeSelectConfigSourceParameters
        {
            get => _amcSlaveFreezeSelectConfigSourceParameters;
            private set => SetProperty(ref _amcSlaveFreezeSelectConfigSourceParameters, value);
        }
        public IParameterContentViewModel AmcSlaveFreezeCommonFreezeModeParameters
        {
            get => _amcSlaveFreezeCommonFreezeModeParameters;
            private set => SetProperty(ref _amcSlaveFreezeCommonFreezeModeParameters, value);
        }
        public bool AmcSlaveFreezeSelectConfigF1ParametersVisible
        {
            get => _amcSlaveFreezeSelectConfigF1ParametersVisible;
            private set => SetProperty(ref _amcSlaveFreezeSelectConfigF1ParametersVisible, value);
        }
        public bool AmcSlaveFreezeSelectConfigF2ParametersVisible
        {
            get => _amcSlaveFreezeSelectConfigF2ParametersVisible;
            private set => SetProperty(ref _amcSlaveFreezeSelectConfigF2ParametersVisible, value);
        }
        public bool AmcSlaveFreezeSelectConfigSourceParametersVisible
        {
            get => _amcSlaveFreezeSelectConfigSourceParametersVisible;
            private set => SetProperty(ref _amcSlaveFreezeSelectConfigSourceParametersVisible, value);
        }

        #region Private methods

        private void AmcSlaveFreezeValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores every notification except Value changes.
            if (!string.Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                return;
            }
            AmcSlaveFreezeSelectionF1F2VisibilitySetter();
        }
        private void AmcFreezeTriggerSourceValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!string.Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                return;
            }
            AmcSlaveFreezeConfigSetVisibility();
        }

        private void AmcSlaveFreezeSelectionF1F2VisibilitySetter()
        {
            var amcSlaveFreezeSelectConfigF1ParametersVisible = false;
            var amcSlaveFreezeSelectConfigF2ParametersVisible = false;
            // If no parameter has this name, the method returns and both flags keep their previous
            // values.
            var amcSlaveFreezeSelect = _findParameterByNameFunc.Invoke(nameof(EncoderAdvancedAmcFreezeSlave.AmcSlaveFreezeSelect));

            if (amcSlaveFreezeSelect == null)
            {
                return;
            }

            // Value 0 shows F1, resets F2 to defaults and hides it. Value 1 does the reverse. Any
            // other value returns without touching either flag.
            switch (amcSlaveFreezeSelect.Value.AsInt)
            {
                case (int)AmcFreeze.F1:
                {
                    amcSlaveFreezeSelectConfigF1ParametersVisible = true;
                    // The identity Select only exposes the parameters as
                    // IEnumerable<IParameterViewModel> for ToDefault.
                    IEnumerable<IParameterViewModel> selectF2Parameters = AmcSlaveFreezeSelectConfigF2Parameters.Parameters.Select(p => p);
                    _parameterHelper.ToDefault(selectF2Parameters);

                    break;
                }
                case (int)AmcFreeze.F2:
                {
                    IEnumerable<IParameterViewModel> selectF1Parameters = AmcSlaveFreezeSelectConfigF1Parameters.Parameters.Select(p => p);
                    _parameterHelper.ToDefault(selectF1Parameters);
                    amcSlaveFreezeSelectConfigF2ParametersVisible = true;

                    break;
                }
                default:
                    return;
            }

            // Both flags are assigned together after the switch, so exactly one group is visible
            // for values 0 and 1.
            AmcSlaveFreezeSelectConfigF1ParametersVisible = amcSlaveFreezeSelectConfigF1ParametersVisible;
            AmcSlaveFreezeSelectConfigF2ParametersVisible = amcSlaveFreezeSelectConfigF2ParametersVisible;
        }

        private void AmcSlaveFreezeConfigSetVisibility()
        {
            #region constant

            const int Position1Trigger2 = 4;

            #endregion constant

            var amcSlaveFreezeSelectConfigSourceParametersVisibility = false;
            // A missing parameter yields null, which never equals the constant. The group shows if
            // either the F1 or the F2 trigger source holds 4.
            if ((_findParameterByNameFunc.Invoke(nameof(EncoderAdvancedAmcFreezeF1.F1FreezeTriggerSrc))?.Value.Value == Position1Trigger2) ||
                (_findParameterByNameFunc.Invoke(nameof(EncoderAdvancedAmcFreezeF2.F2FreezeTriggerSrc))?.Value.Value == Position1Trigger2))
            {
                amcSlaveFreezeSelectConfigSourceParametersVisibility = true;
                var freezeMode = AmcSlaveFreezeCommonFreezeModeParameters.Parameters.FirstOrDefault();
                // A mode value outside the captioned 8–15 range is moved to the first entry. For
                // example, a current value of 0 becomes 8.
                if (freezeMode != null &&
                    freezeMode.MnemonicCaptionList.All(x => x.Value != freezeMode.Value))
                {
                    freezeMode.SetValue(freezeMode.MnemonicCaptionList.First().Value);
                }
            }
            else
            {
                // When neither trigger source is at 4, all common source parameters and the mode
                // parameter go back to defaults before the group is hidden.
                IEnumerable<IParameterViewModel> freezeSources = AmcSlaveFreezeSelectConfigSourceParameters.Parameters.Select(m => m);
                _parameterHelper.ToDefault(freezeSources);
                var commonFreezeMode = AmcSlaveFreezeCommonFreezeModeParameters.Parameters.FirstOrDefault();
                _parameterHelper.ToDefault(commonFreezeMode);
            }

            AmcSlaveFreezeSelectConfigSourceParametersVisible = amcSlaveFreezeSelectConfigSourceParametersVisibility;
        }

        /// <summary>
        /// Enum here is the System.Enum alias. The factory's parameter models for T are
        /// materialized into a list and wrapped in a content model.
        /// </summary>
        private IParameterContentModel GetParameterContentModel<T>() where T : Enum
        {
            var parameterContentModel = _parameterModelFactory.Build<T>().ToList();
            return _parameterContentModelFactory.Build(parameterContentModel);
        }
        /// <summary>
        /// The model is produced immediately and mapped by AutoMapper to the view-model interface.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var parameterContentModel = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }

        private IParameterContentViewModel SetupF1F2<T>(T positionSource, T triggerSource) where T : Enum
        {
            var parameterContent = GetParameterContentModel<T>();
            // Looked up by enum member. The null-conditional calls below skip relabeling if the
            // position source is absent.
            IParameterModel parameterModel = parameterContent.Parameters.GetParameter(positionSource);
            var list = new List<NullableKeyValuePair<long, string>>
            {
                new NullableKeyValuePair<long, string>(0, AmcFreezePosition.P1.ToString()),
                new NullableKeyValuePair<long, string>(1, AmcFreezePosition.P2.ToString())
            };
            parameterModel?.OverrideMnemonicCaptionList(list);
            parameterModel?.OverrideType(ParameterType.Enum);

            IParameterModel slaveTriggerSource = parameterContent.Parameters.GetParameter(triggerSource);

            // Changes to the trigger source rerun AmcSlaveFreezeConfigSetVisibility. An absent
            // trigger source simply gets no subscription.
            if (slaveTriggerSource != null)
            {
                slaveTriggerSource.PropertyChanged += AmcFreezeTriggerSourceValueChanged;
            }

            // Mapping happens after relabeling, so the view model sees the P1/P2 captions and the
            // Enum type.
            return GetParameterContentViewModel(() => parameterContent);
        }

        #endregion Private methods
    }
}
