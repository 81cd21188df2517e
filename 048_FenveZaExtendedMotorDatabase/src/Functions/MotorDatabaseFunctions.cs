/*
 * Computes current-loop controller gains for a motor on a given device. Both outputs start as null
 * and stay null unless the motor implements ICurrentGainsMotor. For such a motor, Kp comes from
 * the device and the motor's Ld, and Ki is then derived from that Kp together with Ld and the
 * stator resistance. The class is exported through MEF as IMotorDatabaseFunctions.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.ExtendedMotorDatabase.Calculators;
using FenveZa.ExtendedMotorDatabase.Models.Motors;
using FenveZa.Mechanical.Motors;

#pragma warning disable CS0618 // Type or member is obsolete

namespace FenveZa.ExtendedMotorDatabase.Functions
#pragma warning restore CS0618 // Type or member is obsolete
{
    /// <inheritdoc/>
    [Export(typeof(IMotorDatabaseFunctions))]
    #pragma warning disable CS0618 // Type or member is obsolete
    public class MotorDatabaseFunctions : IMotorDatabaseFunctions
    #pragma warning restore CS0618 // Type or member is obsolete
    {
        #region IMotorDatabaseFunctions methods (implementations)

        /// <inheritdoc/>
        public void CalculateCurrentGains(FenveZa.Devices.IDevice device, IMotor motor, out decimal? kp, out decimal? ki)
        {
            // Both outs are reset first, so every caller gets null rather than a stale value when
            // the motor type has no gain data.
            kp = default(decimal?);
            ki = default(decimal?);

            if (motor is ICurrentGainsMotor currentGainsMotor)
            {
                kp = CurrentGainsCalculator.CalculateCurrentLoopKpGain(device, currentGainsMotor.Ld);
                // Ki depends on the Kp just computed, so the two calls must stay in this order.
                ki = CurrentGainsCalculator.CalculateCurrentLoopKiGain(kp, currentGainsMotor.Ld, currentGainsMotor.StatorResistance);
            }
        }
        #endregion
    }
}
