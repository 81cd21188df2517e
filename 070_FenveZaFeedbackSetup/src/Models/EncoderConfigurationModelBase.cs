using FenveZa.Common;
using FenveZa.Connect.Extensions;
using FenveZa.DeviceSelectionControls.Models;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.FeedbackSetup.Parameters;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using System;
using System.ComponentModel;
using System.Linq;

namespace FenveZa.FeedbackSetup.Models
{
    public abstract class EncoderConfigurationModelBase : ParametersModelBase, IEncoderConfigurationModel
    {
        public virtual EncoderType EncoderType
        {
            get => Get<EncoderType>();
            set
            {
                // Setting the same value is skipped, which avoids a revalidation and an undo pass.
                if (value != EncoderType)
                {
                    Set(value);
                    UpdateParameterValidStatesForCurrentConfiguration();
                }
            }
        }

        public virtual bool IsLinear
        {
            get => Get<bool>();
            set
            {
                if (IsLinear != value)
                {
                    Set(value);
                    UpdateParameterValidStatesForCurrentConfiguration();
                }
            }
        }

        /// <summary>
        /// Drive slot
        /// </summary>
        public int SlotNumber { get; }

        /// <summary>
        /// C#-friendly, zero-based Drive feedback interface number
        /// </summary>
        public int InterfaceNumber { get; }

        /// <summary>
        /// True if the slot is reserved for Solutions Module siCommsCard(s)
        /// </summary>
        public bool IsSiEncoder { get; }

        public IConnectDevice ParentDrive { get; set; }

        #region parameter management

        protected abstract void UpdateParametersFromParameterSource();

        /// <summary>
        /// Every new accessor rebuilds the parameter set from it.
        /// </summary>
        protected override void ParameterSourceChanged(IDeviceParameterAccessor newValue)
        {
            base.ParameterSourceChanged(newValue);
            UpdateParametersFromParameterSource();
        }

        /// <summary>
        /// Returns null without subscribing or adding when the parameter is unavailable or hidden.
        /// </summary>
        internal IParameter AddParameterFromDefinition<T>() where T : ParameterDefinition
        {
            var parameter = ParameterFromDefinition<T>();

            if (parameter == null)
            {
                return parameter;
            }

            //Make sure we've fetched a value from the device & set other initial state
            parameter.GetValue();

            parameter.PropertyChanged += Parameter_PropertyChanged;
            Parameters.Add(parameter);

            return parameter;
        }

        private void Parameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                // Forwards as a single Value notification on the model, without saying which
                // parameter changed.
                RaisePropertyChanged(nameof(IParameter.Value));
            }
        }

        /// <summary>
        /// Factory used to convert parameter definitions into parameter instances
        /// </summary>
        private ParameterFactory Factory { get; set; }

        /// <summary>
        /// Creates a parameter instance from the <see cref="ParameterSource"/> using the passed definition.
        /// </summary>
        /// <typeparam name="T">PostitionInterfaceParameterPairDefinition to use for instantiation</typeparam>
        /// <returns>The instantiated parameter, or null if no parameter source was available (or the parameter was not visible)</returns>
        /// <remarks>Unfortunately the compiler won't catch these generic mistakes until run-time</remarks>
        private IParameter ParameterFromDefinition<T>() where T : ParameterDefinition
        {
            if (ParameterSource == null)
            {
                return null;
            }

            //minor optimisation: caching parameter factory between multiple parameter creations
            if (Factory?.ParameterSource != ParameterSource)
            {
                Factory = new ParameterFactory(ParameterSource);
            }

            //do requires new() type constraint on generic parameter - don't know how to avoid this casting
            var definitionType = typeof(T);
            // Reflection is used because the definitions take constructor arguments; a definition
            // type without this five-argument constructor fails at run time.
            var definition = (T)Activator.CreateInstance(definitionType, ParameterSource, ParentDrive, SlotNumber, InterfaceNumber, IsSiEncoder);
            var parameter = Factory?.CreateParameter(definition);

            if (parameter == null || !parameter.Visible)
            {
                return null;
            }

            parameter.GetValue();
            return parameter;
        }

        #endregion

        public EncoderConfigurationModelBase(int slotNumber, int slotInterfaceNumber, bool isSiEncoder)
        {
            SlotNumber = slotNumber;
            InterfaceNumber = slotInterfaceNumber;
            IsSiEncoder = isSiEncoder;
        }

        /// <summary>
        /// Take cues from the configuration model and update accordingly
        /// </summary>
        protected void UpdateParameterValidStatesForCurrentConfiguration()
        {
            // Read once, because subclasses compute these from their parameters on every access.
            var encoder = EncoderType;
            var isLinear = IsLinear;

            foreach (var parameterViewModel in Parameters.OfType<ParameterViewModelBase>())
            {
                if (parameterViewModel is SimpleFeedbackParameter simple)
                {
                    simple.SelectedEncoderOnPositionInterface = encoder;
                }

                if (parameterViewModel is LinearOrRotaryFeedbackParameter linearOrRotary)
                {
                    linearOrRotary.IsLinearFeedbackOnPositionInterface = isLinear;
                }
                // Each parameter's state is checked after it gets the current encoder type and
                // axis, so later steps see fresh states.
                parameterViewModel.CheckParameterState();

            }
            // Reverts invalid values so a type or axis change cannot leave settings the new
            // configuration disallows.
            UndoChangesToInvalidParameters();
        }

        private void UndoChangesToInvalidParameters()
        {
            // Only cached base parameters can be undone; other parameter types are skipped.
            foreach (var parameter in Parameters.OfType<SimpleFeedbackParameter>()
                                        .Where(parameter => parameter.ParameterValidState !=
                                                            UiValidStatus.Valid)
                                        .Select(feedbackParameter => feedbackParameter.BaseParameter)
                                        .OfType<ICachedParameter>())
            {
                parameter.Undo();
            }
        }

        /// <summary>
        /// Reverts every cached feedback parameter whether it is valid or not.
        /// </summary>
        public void UndoChangesToParameters()
        {
            foreach (var parameter in Parameters.OfType<SimpleFeedbackParameter>()
                                        .Select(feedbackParameter => feedbackParameter.BaseParameter)
                                        .OfType<ICachedParameter>())
            {
                parameter.Undo();
            }
        }
    }
}
