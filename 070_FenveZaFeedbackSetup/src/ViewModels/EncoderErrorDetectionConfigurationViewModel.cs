/*
 * Shows or hides each encoder error-detection option depending on the current EncoderType, and
 * passes each option's on/off state straight through to the model. Every option has its own list
 * of compatible encoder types. Its Visibility property is Visible only when the current type is in
 * that list. EncoderTypeIsSupported is true when the type appears in any of the lists. Getters
 * return false while Model is null, but setters write to Model directly. When the model reports a
 * change of EncoderType, one null-named notification makes bindings reread every option's
 * visibility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Parameters;
using FenveZa.Mechanical.Feedback;
using FenveZa.FeedbackSetup.Strings;

namespace FenveZa.FeedbackSetup.ViewModels
{
    public partial class EncoderErrorDetectionConfigurationViewModel : EncoderConfigurationViewModelBase<Models.EncoderErrorDetectionConfigurationModel>
    {
        public IParameter ErrorDetectionLevelParameter
        {
            get { return Model?.ErrorDetectionLevelParameter; }
        }

        private IEnumerable<EncoderType> AllEncoders
        {
            get { return Enum.GetValues(typeof(EncoderType)).Cast<EncoderType>(); }
        }
        /// <summary>
        /// Each type list is rebuilt on every access. Adding a type here makes the SSI alarm-bit
        /// option visible for it and also counts that encoder as supported in
        /// EncoderTypeIsSupported.
        /// </summary>
        private IEnumerable<EncoderType> SsiPowerSupplyAlarmBitMonitorTypes
        {
            get { return new List<EncoderType>() { EncoderType.Gemini_SSI_RT59, EncoderType.Gemini_SSI_RT59_AP, EncoderType.Stegmann_AV58_SSI_RT59 }; }
        }
        private IEnumerable<EncoderType> TripsTypes // Types that will report an encoder error and trip if an encoder error is read
        {
            get { return new List<EncoderType>() {}; }
        }
        private IEnumerable<EncoderType> Trip7Types // Types that will report an encoder error and trip if an encoder error -7 is read
        {
            get { return new List<EncoderType>() {}; }
        }
        private IEnumerable<EncoderType> ScScCommutatorTypes
        {
            // The DIN SinCos type is in both this list and ScScMarkerTypes, so the commutator and
            // marker wire-break options appear together for that encoder.
            get { return new List<EncoderType>() { EncoderType.DIN_44_SinCos_16_384_inc_Rev }; }
        }
        private IEnumerable<EncoderType> ScScMarkerTypes
        {
            get { return new List<EncoderType>() { EncoderType.DIN_44_SinCos_16_384_inc_Rev }; }
        }
        private IEnumerable<EncoderType> SensitiveResolverWireBreakTypes
        {
            get { return new List<EncoderType>() { EncoderType.SST_Resolver1Pole };}
        }

        /// <summary>
        /// Decides one option's visibility from the current EncoderType. For example, with
        /// EncoderType SST_Resolver1Pole, passing SensitiveResolverWireBreakTypes gives Visible and
        /// passing ScScCommutatorTypes gives Collapsed. A null list gives Collapsed rather than
        /// throwing.
        /// </summary>
        private System.Windows.Visibility OptionVisibility(IEnumerable<EncoderType> compatibleTypes)
        {
            if (compatibleTypes == null || !Enumerable.Contains<EncoderType>(compatibleTypes, EncoderType))
            {
                return System.Windows.Visibility.Collapsed;
            }
            return System.Windows.Visibility.Visible;
        }

        public bool EncoderTypeIsSupported
        {
            get
            {
                // Union also removes duplicates, but only membership matters here. The DIN SinCos
                // type, which is listed twice, still yields true once.
                return Enumerable.Contains<EncoderType>(WireBreakDetectTypes
                    .Union(PhaseErrorDetectTypes)
                    .Union(SsiPowerSupplyAlarmBitMonitorTypes)
                    .Union(TripsTypes)
                    .Union(Trip7Types)
                    .Union(ScScCommutatorTypes)
                    .Union(ScScMarkerTypes)
                    .Union(SensitiveResolverWireBreakTypes)
                    .Union(new EncoderType[] { }), EncoderType);
            }
        }

        public bool EnableWireBreakDetect
        {
            // The ?? false keeps bindings working before a model is attached. The setter
            // dereferences Model without that guard.
            get { return Model?.EnableWireBreakDetect ?? false; }
            set { Model.EnableWireBreakDetect = value; }
        }

        public System.Windows.Visibility WireBreakDetectVisibility
        {
            get
            {
                return OptionVisibility(WireBreakDetectTypes);
            }
        }

        public bool EnablePhaseErrorDetect
        {
            get { return Model?.EnablePhaseErrorDetect ?? false; }
            set { Model.EnablePhaseErrorDetect = value; }
        }

        public System.Windows.Visibility PhaseErrorDetectVisibility
        {
            get
            {
                return OptionVisibility(PhaseErrorDetectTypes);
            }
        }

        public bool EnableSsiPowerSupplyAlarmBitMonitor
        {
            get { return Model?.EnableSsiPowerSupplyAlarmBitMonitor ?? false; }
            set { Model.EnableSsiPowerSupplyAlarmBitMonitor = value; }
        }

        public System.Windows.Visibility SsiPowerSupplyAlarmBitMonitorVisibility
        {
            get
            {
                return OptionVisibility(SsiPowerSupplyAlarmBitMonitorTypes);
            }
        }

        public bool DisableTrips
        {
            get { return Model?.DisableTrips ?? false; }
            set { Model.DisableTrips = value; }
        }

        /// <summary>
        /// EnableTrips inverts DisableTrips in both directions. The model only ever stores the
        /// "disable" sense, so the two bound names can never disagree.
        /// </summary>
        public bool EnableTrips
        {
            get { return !DisableTrips; }
            set { DisableTrips = !value; }
        }

        public System.Windows.Visibility TripsVisibility
        {
            get
            {
                return OptionVisibility(TripsTypes);
            }
        }

        public bool DisableTrip7
        {
            get { return Model?.DisableTrip7 ?? false; }
            set { Model.DisableTrip7 = value; }
        }

        /// <summary>
        /// Same inversion as EnableTrips: writes go through DisableTrip7 to Model.DisableTrip7.
        /// </summary>
        public bool EnableTrip7
        {
            get { return !DisableTrip7; }
            set { DisableTrip7 = !value; }
        }

        public System.Windows.Visibility Trip7Visibility
        {
            get
            {
                return OptionVisibility(Trip7Types);
            }
        }

        public bool EnableScScCommutatorWireBreak
        {
            get { return Model?.EnableScScCommutatorWireBreak ?? false; }
            set { Model.EnableScScCommutatorWireBreak = value; }
        }

        public System.Windows.Visibility ScScCommutatorWireBreakVisibility
        {
            get { return OptionVisibility(ScScCommutatorTypes); }
        }

        public bool EnableScScMarkerWireBreak
        {
            get { return Model?.EnableScScMarkerWireBreak ?? false; }
            set { Model.EnableScScMarkerWireBreak = value; }
        }

        public System.Windows.Visibility ScScMarkerWireBreakVisibility
        {
            get { return OptionVisibility(ScScMarkerTypes); }
        }

        public bool EnableSensitiveResolverWireBreak
        {
            get { return Model?.EnableSensitiveResolverWireBreak ?? false; }
            set { Model.EnableSensitiveResolverWireBreak = value; }
        }
        public System.Windows.Visibility SensitiveResolverWireBreakVisibility
        {
            get { return OptionVisibility(SensitiveResolverWireBreakTypes); }
        }
        public EncoderErrorDetectionConfigurationViewModel(Models.EncoderErrorDetectionConfigurationModel model) : base(model) 
        {
            // Hooks the model so that a change of encoder type refreshes which options are shown.
            // Without it, the visibilities would keep the values of the type current at
            // construction.
            model.PropertyChanged += ModelPropertyChanged;
        }

        /// <summary>
        /// nameof(EncoderType) yields "EncoderType", so this only fires if the model names its
        /// property exactly that. Every other model property is ignored here.
        /// </summary>
        private void ModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // If the encoder has changed then options may have added or removed
            if (e.PropertyName == nameof(EncoderType))
                UpdateVisibilities();
        }

        private void UpdateVisibilities()
        {
            // A null property name is the WPF signal that all properties changed. One call
            // therefore refreshes every Visibility, every Enable flag and EncoderTypeIsSupported.
            RaisePropertyChanged(null);
        }

        public void DisableAllErrorDetection()
        {
            Model.DisableAllErrorDetection();
        }
    }
}
