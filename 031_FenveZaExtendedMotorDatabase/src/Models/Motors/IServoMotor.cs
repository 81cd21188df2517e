using FenveZa.ExtendedMotorDatabase.Models.Database;

using System.Collections.Generic;
using FenveZa.Mechanical.Motors;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    /// <summary>
    /// Generic model for servo motors
    /// </summary>
    public interface IServoMotor : IMotor, ICompatiblePositionFeedbackTypes
    {
        #region "general motor parameters"

        /// <summary>
        /// Values are nullable, so a drive setup must handle a record that leaves any of them
        /// unset.
        /// </summary>
        decimal? CurrentStall { get; set; }

        decimal? Kt { get; set; }

        /// <summary>
        /// Back EMF () [V <peak> / krpm]  <Peak value used as per rectified wave convention>
        /// </summary>
        /// <remarks>This is a motor constant obtained from the motor-data sheet and used in the drive setup</remarks>
        decimal? Ke { get; set; }

        decimal? MotorThermalTimeConstant1 { get; set; }

        decimal? StatorResistance { get; set; }

        /// <summary>
        /// Kept in decimal so values read from the data sheet keep their exact digits.
        /// </summary>
        decimal? Ld { get; set; }

        decimal? TorqueNominal { get; set; }

        decimal? PositionFeedbackPhaseAngle { get; set; }

        #endregion

        /// <summary>
        /// Read-only lists; callers change contents through the list rather than replacing it.
        /// </summary>
        IList<string> CompatibleTemperatureFeedbackTypes { get; }

        /// <summary>
        /// Names of holding-brake types that suit this motor, held as plain strings.
        /// </summary>
        IList<string> CompatibleHoldingBrakeTypes { get; }

        /// <summary>
        /// B-EMF measurement test method: TRUE for phase-to-phase or FALSE for phase-to-neutral
        /// </summary>
        /// <remarks>
        /// Phase to Phase (emf (V<peak>/krpm) /k√3) [V / krpm] where k = 2 = constant (non-sinusoidal machines) k =  constant (sinusoidal machines)
        /// Phase to Neutral (emf (V<peak>/krpm) /k)           [V / krpm] where k = 2 = constant (non-sinusoidal machines) k =  constant (sinusoidal machines)
        /// </remarks>
        bool IsPhaseToPhase { get; set; }

        /// <summary>
        /// The Kp parameter in the current loop controller. 
        /// Value is calculated from the drive based on the motor parameters,
        /// so there is no set method for this.
        /// </summary>
        decimal? CurrentLoopKpGain { get; }

        /// <summary>
        /// The Ki parameter in the current loop controller.
        /// Value is calculated from the drive based on the motor parameters,
        /// so there is no set method for this.
        /// </summary>
        decimal? CurrentLoopKiGain { get; }
    }
}
