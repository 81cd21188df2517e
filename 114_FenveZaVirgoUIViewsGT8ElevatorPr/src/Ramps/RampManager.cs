/*
 * Builds the ramps from a movement list and, on each redraw, places every visible ramp between the
 * visible speed movements around it. Initialise must run before Redraw: it creates the ramps
 * through RampFactory and keeps the speed movements from the same list, logging a warning when
 * either result is empty. Redraw then matches each ramp to its speeds by sequence number and hands
 * them to the ramp.
 */
using FenveZa.Common.Utils.General;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Ramps
{
    public class RampManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private Movement[] _speedMovements;

        public IEnumerable<Ramp> Ramps { get; private set; }


        internal RampManager()
        {
        }

        internal void Initialise(Movement[] movements)
        {
            Requires.NotNullOrEmpty(movements, "movements");

            var rampFactory = new RampFactory(movements);
            Ramps = rampFactory.CreateRamps();

            if (!Ramps.Any())
            {
                Logger.Warn("Failed to create ramps");
            }

            _speedMovements = movements.Where(s => s is SpeedMovement).ToArray();

            if (!_speedMovements.Any())
            {
                Logger.Warn("Failed to find any speed movements");
            }
        }

        internal void Redraw()
        {
            // Hidden speeds are filtered out first, so a ramp is bounded by visible speeds only.
            Movement[] visibleSpeedMovements = _speedMovements.Where(s => s.IsVisible).ToArray();

            foreach(var ramp in Ramps)
            {
                var accelMovement = ramp.AccelMovement;
                ramp.IsVisible = accelMovement.IsVisible;
                if (ramp.IsVisible)
                {
                    // Last match before and first match after the acceleration movement, in list
                    // order. For example, with visible speeds at 1, 4 and 7 and an acceleration at
                    // 5, speed 1 comes from 4 and speed 2 from 7; with no speed after it, the ramp
                    // gets null and its Speed2 reads 0.
                    var previousSpeedMovement = visibleSpeedMovements.LastOrDefault(s => s.SequenceNumber < accelMovement.SequenceNumber);
                    var nextSpeedMovement = visibleSpeedMovements.FirstOrDefault(s => s.SequenceNumber > accelMovement.SequenceNumber);

                    var speed1MovementParameter = GetSpeedMovementParameter(previousSpeedMovement);
                    var speed2MovementParameter = GetSpeedMovementParameter(nextSpeedMovement);
                    ramp.Redraw(speed1MovementParameter, speed2MovementParameter);
                }
                else
                {
                    // Hidden ramps have both speeds cleared but still signal a resize and refresh
                    // their properties.
                    ramp.Redraw();
                }
            }
        }

        private static IMovementParameter GetSpeedMovementParameter(Movement speedMovement)
        {
            return speedMovement == null ? null : speedMovement.MovementParameter;
        }
    }
}
