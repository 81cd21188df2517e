/*
 * Builds the elevator travel profile as an ordered list of movements, each wrapping one drive
 * parameter. The list covers a start optimizer phase, the main run, then the creep stop. Fixed
 * quantities come from ParameterFactory by parameter name, while the two speed movements get their
 * parameters from SelectableParameterFactory instead. Both factories are supplied at construction
 * and kept for every later call.
 */
namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements
{
    using System.Collections.Generic;
    using Parameters;
    using SelectableParameters;

    /// <summary>
    /// Creates the profile's movements in travel order, each over its drive parameter; the operating and creep
    /// speeds follow the profile each selects.
    /// </summary>
    internal class MovementFactory
    {
        private readonly ParameterFactory _parameterFactory;
        private readonly SelectableParameterFactory _selectableParameterFactory;

        internal MovementFactory(ParameterFactory parameterFactory, SelectableParameterFactory selectableParameterFactory)
        {
            _parameterFactory = parameterFactory;
            _selectableParameterFactory = selectableParameterFactory;
        }

        internal IEnumerable<Movement> CreateMovements()
        {
            // List order is the travel order. It runs through optimizer jerk, acceleration, jerk
            // and speed; then main jerk, acceleration, jerk, operating speed, jerk, deceleration
            // and jerk; then creep speed, jerk, deceleration and jerk. That makes fifteen
            // movements in all. OptJerk1 and OptJerk2 both request the StartOptimizerJerk name,
            // and each call builds a new list.
            return new List<Movement>
            {
                new JerkMovement(MovementType.OptJerk1, Parameter(ParameterNames.StartOptimizerJerk)),
                new AccelMovement(MovementType.OptAccel, Parameter(ParameterNames.StartOptimizerAcceleration)),
                new JerkMovement(MovementType.OptJerk2, Parameter(ParameterNames.StartOptimizerJerk)),
                new SpeedMovement(MovementType.OptSpeed, Parameter(ParameterNames.StartOptimizerSpeed)),
                new JerkMovement(MovementType.MainJerk1, Parameter(ParameterNames.RunJerk1)),
                new AccelMovement(MovementType.MainAccel, Parameter(ParameterNames.RunAcceleration)),
                new JerkMovement(MovementType.MainJerk2, Parameter(ParameterNames.RunJerk2)),
                new SpeedMovement(MovementType.OperatingSpeed, _selectableParameterFactory.CreateSelectableParameter(SpeedMovementType.OperatingSpeed)),
                new JerkMovement(MovementType.MainJerk3, Parameter(ParameterNames.RunJerk3)),
                new AccelMovement(MovementType.MainDecel, Parameter(ParameterNames.RunDeceleration)),
                new JerkMovement(MovementType.MainJerk4, Parameter(ParameterNames.RunJerk4)),
                new SpeedMovement(MovementType.CreepSpeed, _selectableParameterFactory.CreateSelectableParameter(SpeedMovementType.CreepSpeed)),
                new JerkMovement(MovementType.CreepJerk1, Parameter(ParameterNames.CreepStopJerk1)),
                new AccelMovement(MovementType.CreepDecel, Parameter(ParameterNames.CreepStopDeceleration)),
                new JerkMovement(MovementType.CreepJerk2, Parameter(ParameterNames.CreepStopJerk2))
            };
        }

        private IMovementParameter Parameter(string name)
        {
            // The explicit cast throws InvalidCastException if the parameter created for a name is
            // not an IMovementParameter.
            return (IMovementParameter)_parameterFactory.CreateParameter(name);
        }
    }
}
