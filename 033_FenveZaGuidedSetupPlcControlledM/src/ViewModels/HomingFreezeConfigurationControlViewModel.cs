/*
 * Builds the parameter views for the AMC slave freeze part of the homing page and keeps their
 * visibility in step with parameter values. Initialize must run first: it creates the content view
 * models, overrides the captions and types of selected parameters, and hooks value changes. It
 * then runs both visibility rules once for the current values. A change of the freeze select
 * reruns the F1/F2 rule. A change of either trigger source reruns the common-source rule. Current
 * values are read by name through the lookup delegate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AutoMapper;
using FenveZa.GuidedSetup.PlcControlledMotion.Fields.Encoder;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using Enum = System.Enum;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels
{
    /// <summary>
    /// AMC slave freeze setup of the homing page: the freeze chosen (F1 or F2) shows its own
    /// configuration and resets the other's; a "position 1, trigger 2" trigger source shows the
    /// common freeze sources and mode, which otherwise go back to default.
    /// </summary>
    public sealed class HomingFreezeConfigurationControlViewModel : BindableBase, IHomingFreezeConfigurationControlViewModel
    {
        /// <summary>
        /// A trigger source equal to this value makes the common freeze sources and freeze mode
        /// visible.
        /// </summary>
        private const int Position1Trigger2 = 4;

        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        /// <summary>
        /// Reads the live parameter by name when a rule runs, independent of the content models
        /// built in Initialize.
        /// </summary>
        private readonly Func<string, IParameter> _findParameterByNameFunc;
        private readonly IParameterHelper _parameterHelper;
        private readonly IMapper _mapper;
        private bool _amcSlaveFreezeSelectConfigF1ParametersVisible;
        private bool _amcSlaveFreezeSelectConfigF2ParametersVisible;
        private bool _amcSlaveFreezeSelectConfigSourceParametersVisible;

        public HomingFreezeConfigurationControlViewModel(IParameterModelFactory parameterModelFactory, IParameterContentModelFactory parameterContentModelFactory,
            Func<string, IParameter> findParameterByNameFunc, IParameterHelper parameterHelper, IMapper mapper)
        {
            _parameterModelFactory = parameterModelFactory;
            _parameterContentModelFactory = parameterContentModelFactory;
            _findParameterByNameFunc = findParameterByNameFunc;
            _parameterHelper = parameterHelper;
            _mapper = mapper;
        }

        /// <summary>
        /// Members take the implicit values 0 and 1, which the freeze select captions and the
        /// switch below compare against.
        /// </summary>
        private enum AmcFreeze
        {
            F1,
            F2,
        }

        /// <summary>
        /// Used only for the position source captions 0 and 1.
        /// </summary>
        private enum AmcFreezePosition
        {
            P1,
            P2,
        }

        public IParameterContentViewModel AmcSlaveFreezeSelectParameters { get; private set; }

        public IParameterContentViewModel AmcSlaveFreezeSelectConfigF1Parameters { get; private set; }

        public IParameterContentViewModel AmcSlaveFreezeSelectConfigF2Parameters { get; private set; }

        public IParameterContentViewModel AmcSlaveFreezeSelectConfigSourceParameters { get; private set; }

        public IParameterContentViewModel AmcSlaveFreezeCommonFreezeModeParameters { get; private set; }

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

        /// <summary>
        /// The two visibility rules at the end dereference the F1, F2, source and freeze mode view
        /// models, so they run only after all of them are assigned.
        /// </summary>
        public void Initialize()
        {
            var freezeSelectContent = GetParameterContentModel<EncoderAdvancedAmcFreezeSlave>();
            var freezeSelect = freezeSelectContent.Parameters.FirstOrDefault();
            if (freezeSelect != null)
            {
                // Relabels values 0 and 1 as F1 and F2 and shows the parameter as an enum choice.
                freezeSelect.OverrideMnemonicCaptionList(Captions((0, AmcFreeze.F1.ToString()), (1, AmcFreeze.F2.ToString())));
                freezeSelect.OverrideType(ParameterType.Enum);
                AmcSlaveFreezeSelectParameters = _mapper.Map<IParameterContentViewModel>(freezeSelectContent);
                // Only changes of Value rerun the F1/F2 rule; other property notifications are
                // filtered out by OnValueChanged.
                freezeSelect.PropertyChanged += (sender, e) => OnValueChanged(e, AmcSlaveFreezeSelectionF1F2VisibilitySetter);
            }

            AmcSlaveFreezeSelectConfigF1Parameters = SetupF1F2(EncoderAdvancedAmcFreezeF1.F1FreezePositionSrc, EncoderAdvancedAmcFreezeF1.F1FreezeTriggerSrc);
            AmcSlaveFreezeSelectConfigF2Parameters = SetupF1F2(EncoderAdvancedAmcFreezeF2.F2FreezePositionSrc, EncoderAdvancedAmcFreezeF2.F2FreezeTriggerSrc);

            AmcSlaveFreezeSelectConfigSourceParameters = _mapper.Map<IParameterContentViewModel>(GetParameterContentModel<EncoderAdvancedAmcCommonFreeze>());
            var freezeModeContent = GetParameterContentModel<EncoderAdvancedAmcCommonFreezeMode>();
            var freezeMode = freezeModeContent.Parameters.FirstOrDefault();
            if (freezeMode != null)
            {
                // Only modes 8 to 15 are offered. The rule in AmcSlaveFreezeConfigSetVisibility
                // moves any other value to the first of these entries.
                freezeMode.OverrideMnemonicCaptionList(Captions(
                    (8, "Source1 AND Source2"),
                    (9, "NOT(Source1) AND Source2 "),
                    (10, "Source1 AND NOT(Source2)"),
                    (11, "Source1 NOR Source2"),
                    (12, "Source1 NAND Source2 "),
                    (13, "NOT(Source1) NAND Source2 "),
                    (14, "Source1 NAND NOT(Source2)"),
                    (15, "Source1 OR Source2")));
                freezeMode.OverrideType(ParameterType.Enum);
            }

            // The freeze mode view model is mapped even when the content has no parameter, so the
            // property is never left null.
            AmcSlaveFreezeCommonFreezeModeParameters = _mapper.Map<IParameterContentViewModel>(freezeModeContent);

            AmcSlaveFreezeSelectionF1F2VisibilitySetter();
            AmcSlaveFreezeConfigSetVisibility();
        }

        /// <summary>
        /// Turns each pair into a list entry; for example (0, "F1") becomes key 0 with caption F1.
        /// </summary>
        private static List<NullableKeyValuePair<long, string>> Captions(params (long Key, string Caption)[] captions)
            => captions.Select(c => new NullableKeyValuePair<long, string>(c.Key, c.Caption)).ToList();

        /// <summary>
        /// Runs the action only for changes of the Value property.
        /// </summary>
        private static void OnValueChanged(PropertyChangedEventArgs e, Action action)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                action();
            }
        }

        /// <summary>
        /// Shows the chosen freeze's configuration and resets the other one to defaults. If the
        /// parameter is not found, or its value is neither 0 nor 1, both flags stay unchanged.
        /// </summary>
        private void AmcSlaveFreezeSelectionF1F2VisibilitySetter()
        {
            var amcSlaveFreezeSelect = _findParameterByNameFunc(nameof(EncoderAdvancedAmcFreezeSlave.AmcSlaveFreezeSelect));
            if (amcSlaveFreezeSelect == null)
            {
                return;
            }

            switch (amcSlaveFreezeSelect.Value.AsInt)
            {
                case (int)AmcFreeze.F1:
                    _parameterHelper.ToDefault(AmcSlaveFreezeSelectConfigF2Parameters.Parameters);
                    AmcSlaveFreezeSelectConfigF1ParametersVisible = true;
                    AmcSlaveFreezeSelectConfigF2ParametersVisible = false;
                    break;
                case (int)AmcFreeze.F2:
                    _parameterHelper.ToDefault(AmcSlaveFreezeSelectConfigF1Parameters.Parameters);
                    AmcSlaveFreezeSelectConfigF1ParametersVisible = false;
                    AmcSlaveFreezeSelectConfigF2ParametersVisible = true;
                    break;
            }
        }

        /// <summary>
        /// Either trigger source equal to 4 makes the shared source parameters visible. A trigger
        /// source parameter that is not found compares as not equal, because the null-conditional
        /// result is null.
        /// </summary>
        private void AmcSlaveFreezeConfigSetVisibility()
        {
            var commonFreezeMode = AmcSlaveFreezeCommonFreezeModeParameters.Parameters.FirstOrDefault();
            if (_findParameterByNameFunc(nameof(EncoderAdvancedAmcFreezeF1.F1FreezeTriggerSrc))?.Value.Value == Position1Trigger2
                || _findParameterByNameFunc(nameof(EncoderAdvancedAmcFreezeF2.F2FreezeTriggerSrc))?.Value.Value == Position1Trigger2)
            {
                // A freeze mode outside the offered list is moved to the first entry.
                if (commonFreezeMode != null && commonFreezeMode.MnemonicCaptionList.All(x => x.Value != commonFreezeMode.Value))
                {
                    commonFreezeMode.SetValue(commonFreezeMode.MnemonicCaptionList.First().Value);
                }

                AmcSlaveFreezeSelectConfigSourceParametersVisible = true;
            }
            else
            {
                // Hiding the shared sources also puts them and the freeze mode back to their
                // defaults.
                _parameterHelper.ToDefault(AmcSlaveFreezeSelectConfigSourceParameters.Parameters);
                _parameterHelper.ToDefault(commonFreezeMode);
                AmcSlaveFreezeSelectConfigSourceParametersVisible = false;
            }
        }

        /// <summary>
        /// Builds the parameter models the factory produces for enum T and wraps them into one
        /// content model.
        /// </summary>
        private IParameterContentModel GetParameterContentModel<T>()
            where T : Enum
            => _parameterContentModelFactory.Build(_parameterModelFactory.Build<T>().ToList());

        /// <summary>
        /// Shared by F1 and F2, which differ only in the enum type and its two members. The
        /// position source is relabelled P1/P2, and any change of the trigger source reruns the
        /// common-source rule.
        /// </summary>
        private IParameterContentViewModel SetupF1F2<T>(T positionSource, T triggerSource)
            where T : Enum
        {
            var parameterContent = GetParameterContentModel<T>();
            var positionSourceModel = parameterContent.Parameters.GetParameter(positionSource);
            // When the position source is not in the content, the null-conditional calls skip both
            // overrides.
            positionSourceModel?.OverrideMnemonicCaptionList(Captions((0, AmcFreezePosition.P1.ToString()), (1, AmcFreezePosition.P2.ToString())));
            positionSourceModel?.OverrideType(ParameterType.Enum);
            var triggerSourceModel = parameterContent.Parameters.GetParameter(triggerSource);
            if (triggerSourceModel != null)
            {
                triggerSourceModel.PropertyChanged += (sender, e) => OnValueChanged(e, AmcSlaveFreezeConfigSetVisibility);
            }

            return _mapper.Map<IParameterContentViewModel>(parameterContent);
        }
    }
}
