using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels
{
    /// <summary>
    /// The MotorMap2ViewModel
    /// </summary>
    public class MotorMap2ViewModel : MotorMapViewModel
    {
        #region Constructor
        
        /// <summary>
        /// The MotorMap2ViewModel constructor
        /// </summary>
        /// <param name="mainViewModel">The MotorSetupViewModel</param>
        internal MotorMap2ViewModel(MotorSetupViewModel mainViewModel)
            : base(mainViewModel, false)
        {           
        }

        #endregion Constructor
        
        #region Properties
        
        /// <summary>
        /// Gets the title for the motor map
        /// </summary>
        public override string MapTitle
        {
            get { return SR.MotorMap2Label; }
        }
        
        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the RatedFrequency parameter to which this
        /// motor map applies
        /// </summary>
        protected override string RatedFrequencyParameterName
        {
            get { return "M2RatedFrequency"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the RatedCurrent parameter to which this
        /// motor map applies
        /// </summary>
        protected override string RatedCurrentParameterName
        {
            get { return "M2RatedCurrent"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the RatedSpeed parameter to which this
        /// motor map applies
        /// </summary>
        protected override string RatedSpeedParameterName
        {
            get { return "M2RatedSpeed"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the RatedVoltage parameter to which this
        /// motor map applies
        /// </summary>
        protected override string RatedVoltageParameterName
        {
            get { return "M2RatedVoltage"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the RatedPowerFactor parameter to which this
        /// motor map applies
        /// </summary>
        protected override string RatedPowerFactorParameterName
        {
            get { return "M2RatedPowerFactor"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the NumberOfMotorPoles parameter to which this
        /// motor map applies
        /// </summary>
        protected override string NumberOfMotorPolesParameterName
        {
            get { return "M2NumberOfMotorPoles"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the TorquePerAmp parameter to which this
        /// motor map applies
        /// </summary>
        protected override string KtParameterName
        {
            get
            {
                // Only the RfcAnalog and RfcSensorless modes map to a torque-per-amp parameter;
                // every other mode gets null. For example, RfcSensorless gives M2TorquePerAmpRfcs.
                switch (DriveMode.Value)
                {
                    case (long)DriveModeValue.RfcAnalog:
                        return "M2TorquePerAmpRfca";
                    case (long)DriveModeValue.RfcSensorless:
                        return "M2TorquePerAmpRfcs";
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the Ke parameter to which this
        /// motor map applies
        /// </summary>
        protected override string KeParameterName
        {
            get { return "M2Ke"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the StatorResistance parameter to which this
        /// motor map applies
        /// </summary>
        protected override string StatorResistanceParameterName
        {
            get { return "M2StatorResistance"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the Ld parameter to which this
        /// motor map applies
        /// </summary>
        protected override string LdParameterName
        {
            get
            {
                // In RfcAnalog mode this slot maps to M2TransientInductance, and in RfcSensorless
                // mode to M2Ld. Every other mode gets null.
                switch (DriveMode.Value)
                {
                    case (long)DriveModeValue.RfcAnalog:
                        return "M2TransientInductance";
                    case (long)DriveModeValue.RfcSensorless:
                        return "M2Ld";
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the NoLoadLq parameter to which this
        /// motor map applies
        /// </summary>
        protected override string NoLoadLqParameterName
        {
            get { return "M2NoLoadLq"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the LqAtIqTestCurrent parameter to which this
        /// motor map applies
        /// </summary>
        protected override string LqAtIqTestCurrentParameterName
        {
            get { return "M2LqAtIqTestCurrent"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the LqAtIdTestCurrent parameter to which this
        /// motor map applies
        /// </summary>
        protected override string LqAtIdTestCurrentParameterName
        {
            get { return "M2LqAtIdTestCurrent"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the CurrentControllerKp parameter to which this
        /// motor map applies
        /// </summary>
        protected override string CurrentControllerKpParameterName
        {
            get { return "M2CurrentControllerKp"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the CurrentControllerKi parameter to which this
        /// motor map applies
        /// </summary>
        protected override string CurrentControllerKiParameterName
        {
            get { return "M2CurrentControllerKi"; }
        }
        
        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the MotorThermalTimeConstant parameter to which this
        /// motor map applies
        /// </summary>
        protected override string MotorThermalTimeConstant1ParameterName
        {
            get { return "M2MotorThermalTimeConstant1"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the Ex00Roping parameter to which this
        /// motor map applies
        /// </summary>
        protected override string RopingParameterName
        {
            // Has no M2 prefix, so this is the same parameter that motor map 1 edits. A change
            // made in either map changes the other.
            get { return "Ex00Roping"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the Ex00NominalElevatorSpeed parameter to which this
        /// motor map applies
        /// </summary>
        protected override string CarSpeedParameterName
        {
            get { return "Ex00NominalElevatorSpeed"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the SheaveDiameter parameter to which this
        /// motor map applies
        /// </summary>
        protected override string SheaveDiameterParameterName
        {
            get { return "Ex00SheaveDiameter"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the SymmCurrentLimit parameter to which this
        /// motor map applies
        /// </summary>
        protected override string CurrentLimitParameterName
        {
            // Motor map 1 uses this same name, so both maps share one current limit.
            get { return "SymmCurrentLimit"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the MotorLoadInertia parameter to which this
        /// motor map applies
        /// </summary>
        protected override string MotorInertiaParameterName
        {
            // Motor map 1 uses this same name, so both maps share one inertia parameter.
            get { return "MotorLoadInertia"; }
        }
        
        #endregion Properties
    }
}
