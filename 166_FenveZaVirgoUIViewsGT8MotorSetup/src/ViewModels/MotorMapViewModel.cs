/*
 * Abstract view model that exposes one motor map's drive parameters to the setup view. Each
 * subclass supplies the device parameter names. PopulateViewParameters passes each name to a
 * ParameterFactory with a UI label, a numeric range and motor types, stores the resulting
 * MotorSetupParameter, then builds the roping ratio list and raises change notifications for every
 * property. DriveMode and SelectedMotorType read straight through to the shared
 * MotorSetupViewModel. A subscription to its MotorTypeManager re-raises SelectedMotorType when the
 * selection changes. The parameter properties stay null until PopulateViewParameters has run, so
 * it must be called before the view reads them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using NLog;

using FenveZa.Parameters;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Common.Utils;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Parameters;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels
{
    /// <summary>
    /// Represents the viewmodel for a motor map. Should be inherited by concrete motor maps.
    /// </summary>
    public abstract class MotorMapViewModel : ViewModelBase
    {
        #region fields

        /// <summary>
        /// Shared setup view model that supplies the device mode and the motor type manager. The
        /// constructor subscribes to that manager's PropertyChanged event, so the two stay linked
        /// for the lifetime of this object.
        /// </summary>
        private readonly MotorSetupViewModel _mainViewModel;

        #endregion

        #region abstract members

        /// <summary>
        /// Abstract property which gets the map title
        /// </summary>
        public abstract string MapTitle
        {
            get;
        }
        
        #endregion

        #region abstract parameter Names

        /// <summary>
        /// Device parameter names supplied by each concrete map. PopulateViewParameters passes each
        /// of these names to the factory to create the matching MotorSetupParameter property below.
        /// </summary>
        protected abstract string RatedFrequencyParameterName 
        {
            get;
        }

        protected abstract string RatedCurrentParameterName
        {
            get;
        }

        protected abstract string RatedSpeedParameterName
        {
            get;
        }

        protected abstract string RatedVoltageParameterName
        {
            get;
        }

        protected abstract string RatedPowerFactorParameterName
        {
            get;
        }

        protected abstract string NumberOfMotorPolesParameterName
        {
            get;
        }

        protected abstract string KtParameterName
        {
            get;
        }

        protected abstract string KeParameterName 
        {
            get;
        }

        protected abstract string StatorResistanceParameterName
        {
            get;
        }

        protected abstract string LdParameterName
        {
            get;
        }

        protected abstract string NoLoadLqParameterName
        {
            get;
        }

        protected abstract string LqAtIqTestCurrentParameterName 
        {
            get;
        }

        protected abstract string LqAtIdTestCurrentParameterName 
        {
            get;
        }

        protected abstract string CurrentControllerKpParameterName 
        {
            get;
        }

        protected abstract string CurrentControllerKiParameterName 
        {
            get;
        }

        protected abstract string MotorThermalTimeConstant1ParameterName 
        {
            get;
        }

        protected abstract string RopingParameterName
        {
            get;
        }

        protected abstract string CarSpeedParameterName
        {
            get;
        }

        protected abstract string SheaveDiameterParameterName
        {
            get;
        }

        protected abstract string CurrentLimitParameterName
        {
            get;
        }

        protected abstract string MotorInertiaParameterName
        {
            get;
        }
        #endregion

        /// <summary>
        /// mainViewModel must be non-null, because its MotorTypeManager is dereferenced straight
        /// away to hook up selection-change notifications.
        /// </summary>
        protected MotorMapViewModel(MotorSetupViewModel mainViewModel, bool isElevator)
        {
            _mainViewModel = mainViewModel;
            _mainViewModel.MotorTypeManager.PropertyChanged += OnMotorTypeManagerPropertyChanged;
        }
        /// <summary>
        /// These auto-properties are null until PopulateViewParameters assigns them, and their
        /// setters raise no change notification. The view sees new values only through
        /// RefreshParameters, which raises every property at once.
        /// </summary>
        public MotorSetupParameter RatedFrequencyParameter
        {
            get;
            set;
        }
        public MotorSetupParameter RatedCurrentParameter
        {
            get;
            set;
        }
        public MotorSetupParameter RatedSpeedParameter
        {
            get;
            set;
        }
        public MotorSetupParameter RatedVoltageParameter
        {
            get;
            set;
        }
        public MotorSetupParameter RatedPowerFactorParameter
        {
            get;
            set;
        }

        public MotorSetupParameter NumberOfMotorPolesParameter
        {
            get;
            set;
        }
        public MotorSetupParameter KtParameter
        {
            get;
            set;
        }

        public MotorSetupParameter KeParameter
        {
            get;
            set;
        }

        public MotorSetupParameter StatorResistanceParameter
        {
            get;
            set;
        }

        public MotorSetupParameter LdParameter
        {
            get;
            set;
        }

        public MotorSetupParameter NoLoadLqParameter
        {
            get;
            set;
        }

        public MotorSetupParameter LqAtIqTestCurrentParameter 
        {
            get;
            set;
        }

        public MotorSetupParameter LqAtIdTestCurrentParameter
        {
            get;
            set;
        }

        public MotorSetupParameter CurrentControllerKpParameter 
        {
            get;
            set;
        }

        public MotorSetupParameter CurrentControllerKiParameter 
        {
            get;
            set;
        }

        public MotorSetupParameter MotorThermalTimeConstant1Parameter 
        {
            get;
            set;
        }

        public MotorSetupParameter RopingParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Roping ratio strings for display, built by UpdateRoping, for example "1:1" through "4:1"
        /// for a maximum of 4. The property stays null if the roping parameter was never created or
        /// is invalid.
        /// </summary>
        public IEnumerable<string> Roping
        {
            get;
            set;
        }

        public MotorSetupParameter CarSpeedParameter
        {
            get;
            set;
        }

        public MotorSetupParameter SheaveDiameterParameter
        {
            get;
            set;
        }

        public MotorSetupParameter CurrentLimitParameter
        {
            get;
            set;
        }

        public MotorSetupParameter MotorInertiaParameter
        {
            get;
            set;
        }
        
        /// <summary>
        /// Read live from the main view model's device on every get. No change notification is
        /// raised here, so the view only picks up a new mode through a refresh.
        /// </summary>
        public IMode DriveMode
        {
            get
            {
                return _mainViewModel.ViewDevice.Mode;
            }
        }
        /// <summary>
        /// Read through the manager's selected wrapper on every get.
        /// OnMotorTypeManagerPropertyChanged raises the matching notification when that wrapper
        /// changes.
        /// </summary>
        public MotorType SelectedMotorType
        {
            get
            {
                return _mainViewModel.MotorTypeManager.SelectedMotorTypeWrapper.MotorType;
            }
        }

        /// <summary>
        /// Each call passes the parameter name, a UI label, a minimum and a maximum, and optionally
        /// the motor types tied to that parameter. For example, the roping, car speed, sheave
        /// diameter, current limit and inertia parameters are all given Elevator and ElevatorNA,
        /// while rated current and voltage are given none.
        /// </summary>
        internal void PopulateViewParameters(ParameterFactory factory)
        {
            RatedFrequencyParameter = factory.CreateParameter(RatedFrequencyParameterName,
                SR.RatedFrequencyUIText, 0, 3000, MotorType.Asynchronous);

            RatedCurrentParameter = factory.CreateParameter(RatedCurrentParameterName,
                SR.RatedCurrentUIText, 0, 1000);

            RatedSpeedParameter = factory.CreateParameter(RatedSpeedParameterName,
                SR.RatedSpeedUIText, 0, 192000);

            RatedVoltageParameter = factory.CreateParameter(RatedVoltageParameterName,
                SR.RatedVoltageUIText, 0, 1000);

            RatedPowerFactorParameter = factory.CreateParameter(RatedPowerFactorParameterName,
                SR.RatedPowerFactorUIText, 0, 1, MotorType.Asynchronous);

            NumberOfMotorPolesParameter = factory.CreateParameter(NumberOfMotorPolesParameterName,
                SR.NumberOfMotorPolesUIText, 0, 500);

            KtParameter= factory.CreateParameter(KtParameterName, SR.Kt,
                0, 10000, MotorType.Servo, MotorType.RPMNoEnc);

            KeParameter = factory.CreateParameter(KeParameterName, SR.KeUIText,
                0, 10000, MotorType.Servo, MotorType.RPMNoEnc);

            StatorResistanceParameter = factory.CreateParameter(StatorResistanceParameterName,
                SR.StatorResistanceUIText, 0, 1000, MotorType.Servo, MotorType.RPMNoEnc);

            LdParameter = factory.CreateParameter(LdParameterName, SR.LdUIText,
                0, 500, MotorType.Servo, MotorType.RPMNoEnc);

            NoLoadLqParameter = factory.CreateParameter(NoLoadLqParameterName, SR.NoLoadLqUIText, 
                0, 500, MotorType.RPMNoEnc);

            LqAtIqTestCurrentParameter = factory.CreateParameter(LqAtIqTestCurrentParameterName, SR.LqAtDefinedIqUIText,
                0, 500, MotorType.RPMNoEnc);

            LqAtIdTestCurrentParameter = factory.CreateParameter(LqAtIdTestCurrentParameterName, SR.LqAtDefinedIdUIText,
                0, 500, MotorType.RPMNoEnc);

            CurrentControllerKpParameter = factory.CreateParameter(CurrentControllerKpParameterName, SR.CurrLoopKp,
                0, 30000, MotorType.RPMNoEnc);

            CurrentControllerKiParameter = factory.CreateParameter(CurrentControllerKiParameterName, SR.CurrLoopKi,
                0, 30000, MotorType.RPMNoEnc);

            MotorThermalTimeConstant1Parameter = factory.CreateParameter(MotorThermalTimeConstant1ParameterName, SR.ThermalTC,
                0, 3000, MotorType.Servo, MotorType.RPM, MotorType.RPMNoEnc);

            // The 1 to 4 range passed here matters beyond validation, because UpdateRoping reads
            // this parameter's Maximum to decide how many ratio entries to build.
            RopingParameter = factory.CreateParameter(RopingParameterName, SR.RopingText,
                1, 4, MotorType.Elevator, MotorType.ElevatorNA);

            CarSpeedParameter = factory.CreateParameter(CarSpeedParameterName, SR.CarSpeed,
                0, 32767, MotorType.Elevator, MotorType.ElevatorNA);

            SheaveDiameterParameter = factory.CreateParameter(SheaveDiameterParameterName, SR.SheaveDiameter,
                0, 32767, MotorType.Elevator, MotorType.ElevatorNA);

            CurrentLimitParameter = factory.CreateParameter(CurrentLimitParameterName, SR.SymmetricalCurrentLimit,
                0, 3000, MotorType.Elevator, MotorType.ElevatorNA);

            MotorInertiaParameter = factory.CreateParameter(MotorInertiaParameterName, SR.MotorInertia,
                0, 3000, MotorType.Elevator, MotorType.ElevatorNA);

            // UpdateRoping must run after RopingParameter has been created, since it reads that
            // parameter. RefreshParameters comes last so the view picks up all the newly assigned
            // parameters and Roping in a single pass.
            UpdateRoping();

            RefreshParameters();
        }

        internal void RefreshParameters()
        {
            // Raises change notifications for all properties, because the parameter properties and
            // Roping are plain auto-properties that never notify on their own.
            this.RaiseAllPropertiesChanged();
        }

        private void OnMotorTypeManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matches on the property name string, and any other property change on the manager is
            // ignored.
            if (e.PropertyName.Equals("SelectedMotorTypeWrapper"))
            {
                RaisePropertyChanged(() => SelectedMotorType);
            }
        }
        private void UpdateRoping()
        {
            // Skips the rebuild when the roping parameter is missing or invalid, which leaves
            // Roping unchanged; on the first call that means it stays null.
            if (RopingParameter != null && RopingParameter.ParameterValidState != UiValidStatus.Invalid)
            {
                // The parameter's maximum sets the list length. For a maximum of 4 the capacity is
                // 4 and the loop yields "1:1", "2:1", "3:1", "4:1"; a maximum of 0 gives an empty
                // list.
                int maxRope = RopingParameter.Maximum.AsInt;

                List<string> ropeList = new List<string>(maxRope);

                for (int i = 1; i <= maxRope; i++)
                {
                    ropeList.Add(i.ToString() + ":1");
                }

                // Assigned without a change notification, so callers rely on the RefreshParameters
                // call that follows in PopulateViewParameters.
                Roping = ropeList;
            }
        }
    }
}
