/*
 * Wraps one parameter for the motor and feedback controls, adding a caption override, a cut-down
 * list of choices, a "Poles" unit for the pole-count parameters and a visibility that follows the
 * parameter's state. Initialise classifies the parameter's state and forwards each property change
 * of the parameter as its own. A change of Value also announces MnemonicCaption, so bound choice
 * text refreshes. Visibility shows only a Logical state unless SetVisibilityOverride has pinned
 * it.
 */
using FenveZa.Common;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FenveZa.DeviceSelectionControls.ViewModels
{
    /// <summary>
    /// This class provides parameter properties and data for controls that support motor and feedback function.
    /// This should not be used to modify any functionality of the drive.
    /// </summary>
    public sealed class CachedParameterViewModel : ParameterViewModelBase
    {

        #region Members

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Null means no override, so Visibility falls back to the parameter's state; a set value
        /// wins whatever the state is.
        /// </summary>
        private Visibility?                                                     _overrideVisibility;
        private readonly string                                                 _interfaceCaptionOverride;

        private IEnumerable<long> RestrictedMnemonicValues { get; }

        #endregion

        private const string M2NumberOfMotorPoles = "M2NumberOfMotorPoles";
        private const string NumberOfMotorPoles = "NumberOfMotorPoles";

        #region Constructors

        public CachedParameterViewModel(IParameter parameter, string interfaceCaption = null, IEnumerable<long> allowedValues = null) : base(parameter, null)
        {
            RestrictedMnemonicValues = allowedValues;
            _interfaceCaptionOverride = interfaceCaption;

            Initialise();          
        }

        private void Initialise()
        {
            try
            {
                var baseParameter = GetParameter();

                if (baseParameter != null)
                {
                    CheckParameterState(baseParameter);
                    baseParameter.PropertyChanged += OnBaseParameterPropertyChanged;
                }                
                else
                    ParameterValidState = UiValidStatus.Invalid;
            }
            catch (Exception ex)
            {
                // A failure while reading or hooking the parameter is only traced; construction
                // still succeeds and the Value hook below is still attached.
                Log.Trace(ex.Message);                
            }

            PropertyChanged += OnParameterValueChanged;
        }

        private void OnBaseParameterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        #endregion

        #region Properties

        public override string Caption => !string.IsNullOrEmpty(_interfaceCaptionOverride) ? _interfaceCaptionOverride : base.Caption;

        /// <summary>
        /// Mnemonics whose value is in this list are left out of the choices, not kept; a null or
        /// empty list shows them all.
        /// </summary>
        public override IEnumerable<IEnum> MnemonicCaptionList => RestrictedMnemonicValues is null ? base.MnemonicCaptionList : base.MnemonicCaptionList.Where(mnemonic => !RestrictedMnemonicValues.Contains(mnemonic.Value));

        /// <summary>
        /// Both pole-count names declared above get the unit "Poles" in place of the base unit.
        /// </summary>
        public override string UnitSymbol => (Name == M2NumberOfMotorPoles || Name == NumberOfMotorPoles) ? "Poles" : base.UnitSymbol;

        public override string LogicErrorText { get; protected set; }

        public Visibility Visibility => _overrideVisibility ??             
            (ParameterValidState == UiValidStatus.Logical
                ? Visibility.Visible
                : Visibility.Collapsed);

        #endregion

        #region Methods

        public void SetVisibilityOverride(Visibility? visibility)
        {
            _overrideVisibility = visibility;
            RaisePropertyChanged(nameof(Visibility));
        }

        /// <summary>
        /// Ignores checkObject and reads the parameter again: missing or not visible is Invalid,
        /// anything else Logical.
        /// </summary>
        public override UiValidStatus CheckParameterState(object checkObject)
        {
            var parameter = GetParameter();

            if (parameter == null || !parameter.Visible)
                ParameterValidState = UiValidStatus.Invalid;
            else
                ParameterValidState = UiValidStatus.Logical;

            return ParameterValidState;                                
        }

        private void OnParameterValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Value))
            {
                RaisePropertyChanged("MnemonicCaption");
            }
        }

        #endregion

    }
}
