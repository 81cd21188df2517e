using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels
{
    /// <summary>
    /// The MotorMap1ViewModel
    /// </summary>
    public class MotorMap1ViewModel : MotorMapViewModel
    {
        #region Attributes

        /// <summary>
        /// Stored from the constructor; no member shown here reads it.
        /// </summary>
        private bool _isElevator;

        #endregion Attributes

        #region Constructor
        
        /// <summary>
        /// The MotorMap1ViewModel constructor
        /// </summary>
        /// <param name="mainViewModel">The MotorSetupViewModel</param>
        /// <param name="isElevator">Whether the drive is used in an elevator application</param>
        internal MotorMap1ViewModel(MotorSetupViewModel mainViewModel, bool isElevator)
            : base(mainViewModel, false)
        {
            this._isElevator = isElevator;          
        }

        #endregion Constructor
        
        #region Properties
        
        /// <summary>
        /// Gets the title for the motor map
        /// </summary>
        public override string MapTitle
        {
            get { return SR.MotorMap1Label; }
        }
        
        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the RatedFrequency parameter to which this
        /// motor map applies
        /// </summary>
        protected override string RatedFrequencyParameterName
        {
            get { return "RatedFrequency"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the RatedCurrent parameter to which this
        /// motor map applies
        /// </summary>
        protected override string RatedCurrentParameterName
        {
            get { return "RatedCurrent"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the RatedSpeed parameter to which this
        /// motor map applies
        /// </summary>
        protected override string RatedSpeedParameterName
        {
            get { return "RatedSpeed"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the RatedVoltage parameter to which this
        /// motor map applies
        /// </summary>
        protected override string RatedVoltageParameterName
        {
            get { return "RatedVoltage"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the RatedPowerFactor parameter to which this
        /// motor map applies
        /// </summary>
        protected override string RatedPowerFactorParameterName
        {
            get { return "RatedPowerFactor"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the NumberOfMotorPoles parameter to which this
        /// motor map applies
        /// </summary>
        protected override string NumberOfMotorPolesParameterName
        {
            get { return "NumberOfMotorPoles"; }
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
                // The name of the torque-per-amp parameter depends on the drive mode. Only the
                // RfcAnalog and RfcSensorless modes have one; every other mode gets null.
                switch (DriveMode.Value)
                {
                    case (long)DriveModeValue.RfcAnalog:
                        return "TorquePerAmpRfca";
                    case (long)DriveModeValue.RfcSensorless:
                        return "TorquePerAmpRfcs";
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
            get { return "Ke"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the StatorResistance parameter to which this
        /// motor map applies
        /// </summary>
        protected override string StatorResistanceParameterName
        {
            get { return "StatorResistance"; }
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
                // In RfcAnalog mode this slot maps to TransientInductance, and in RfcSensorless
                // mode to Ld. Every other mode gets null.
                switch (DriveMode.Value)
                {
                    case (long)DriveModeValue.RfcAnalog:
                        return "TransientInductance";
                    case (long)DriveModeValue.RfcSensorless:
                        return "Ld";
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
            get { return "NoLoadLq"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the LqAtIqTestCurrent parameter to which this
        /// motor map applies
        /// </summary>
        protected override string LqAtIqTestCurrentParameterName
        {
            get { return "LqAtIqTestCurrent"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the LqAtIdTestCurrent parameter to which this
        /// motor map applies
        /// </summary>
        protected override string LqAtIdTestCurrentParameterName
        {
            get { return "LqAtIdTestCurrent"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the CurrentControllerKp parameter to which this
        /// motor map applies
        /// </summary>
        protected override string CurrentControllerKpParameterName
        {
            get { return "CurrentControllerKp"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the CurrentControllerKi parameter to which this
        /// motor map applies
        /// </summary>
        protected override string CurrentControllerKiParameterName
        {
            get { return "CurrentControllerKi"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the MotorThermalTimeConstant parameter to which this
        /// motor map applies
        /// </summary>
        protected override string MotorThermalTimeConstant1ParameterName
        {
            // The names in this map have no prefix, while motor map 2 adds an M2 prefix to the
            // same names.
            get { return "MotorThermalTimeConstant1"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the Ex00Roping to which this
        /// motor map applies
        /// </summary>
        protected override string RopingParameterName
        {
            // This name and the names below it have no M2 counterpart, so both motor maps edit the
            // same roping, car speed, sheave, current limit and inertia parameters.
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
            get { return "SymmCurrentLimit"; }
        }

        /// <summary>
        /// Gets the name in the parameter definition file
        /// for the MotorLoadInertia parameter to which this
        /// motor map applies
        /// </summary>
        protected override string MotorInertiaParameterName
        {
            get { return "MotorLoadInertia"; }
        }
        
        #endregion Properties
    }
}
