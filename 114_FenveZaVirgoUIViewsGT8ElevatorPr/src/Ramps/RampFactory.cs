/*
 * Groups movements into acceleration and deceleration ramps, each made of a leading jerk, a
 * constant-rate movement and a trailing jerk. CreateRamps tries four fixed triples in order:
 * optimiser acceleration, main acceleration, main deceleration and creep deceleration. It
 * initialises every ramp it can build and returns them. If a triple has a movement that is missing
 * or of the wrong class, a warning is logged and that ramp is left out, so fewer than four ramps
 * can come back.
 */
namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Ramps
{
    using System.Collections.Generic;
    using System.Linq;
    using Movements;
    using NLog;

    /// <summary>
    /// Factory class to create different Ramps.
    /// </summary>
    internal class RampFactory
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly Movement[] _movements;
        /// <summary>
        /// Rebuilt by each CreateRamps call, so repeated calls return separate lists and never add
        /// to an earlier one.
        /// </summary>
        private List<Ramp> _ramps;

        /// <summary>
        /// Initializes a new instance of the RampFactory class.
        /// </summary>
        /// <param name="movements">The expected movements</param>
        public RampFactory(Movement[] movements)
        {
            _movements = movements;
        }

        /// <summary>
        /// Factory method to create different ramps.
        /// </summary>
        /// <returns>An enummerable of Ramp objects</returns>
        public IEnumerable<Ramp> CreateRamps()
        {
            _ramps = new List<Ramp>();

            AddRamp(RampType.OptAccel, MovementType.OptJerk1, MovementType.OptAccel, MovementType.OptJerk2);
            AddRamp(RampType.MainAccel, MovementType.MainJerk1, MovementType.MainAccel, MovementType.MainJerk2);
            // The deceleration movements are also looked up as AccelMovement, so they must be
            // instances of that class or this ramp is dropped.
            AddRamp(RampType.MainDecel, MovementType.MainJerk3, MovementType.MainDecel, MovementType.MainJerk4);
            AddRamp(RampType.CreepDecel, MovementType.CreepJerk1, MovementType.CreepDecel, MovementType.CreepJerk2);

            return _ramps;
        }

        /// <summary>
        /// Function to add ramps.
        /// </summary>
        /// <param name="rampType">Type of the Ramp</param>
        /// <param name="jerk1MovementType">jerk1MovementType type</param>
        /// <param name="accelMovementType">accelMovementType type</param>
        /// <param name="jerk2MovementType">jerk2MovementType type</param>
        private void AddRamp(RampType rampType, MovementType jerk1MovementType, MovementType accelMovementType, MovementType jerk2MovementType)
        {
            // Each lookup is checked before the next one, so the first missing or mistyped
            // movement stops the ramp and only that one warning is logged.
            var jerk1Movement = GetMovement(jerk1MovementType) as JerkMovement;
            if (jerk1Movement == null)
            {
                Logger.Warn("Failed to find jerk 1 movement '{0}'", jerk1MovementType);
                return;
            }
            
            var accelMovement = GetMovement(accelMovementType) as AccelMovement;
            if (accelMovement == null)
            {
                Logger.Warn("Failed to find accel movement '{0}'", accelMovementType);
                return;
            }

            var jerk2Movement = GetMovement(jerk2MovementType) as JerkMovement;
            if (jerk2Movement == null)
            {
                Logger.Warn("Failed to find jerk 2 movement '{0}'", jerk2MovementType);
                return;
            }

            var ramp = new Ramp(rampType, jerk1Movement, accelMovement, jerk2Movement);
            ramp.Initialise();
            _ramps.Add(ramp);
        }

        private Movement GetMovement(MovementType movementType)
        {
            // Returns the first movement of the given type, or null when there is none; the
            // caller's "as" cast then also gives null, which AddRamp handles the same way as a
            // movement of the wrong class.
            return _movements.FirstOrDefault(s => s.MovementType.Equals(movementType));
        }
    }
}
