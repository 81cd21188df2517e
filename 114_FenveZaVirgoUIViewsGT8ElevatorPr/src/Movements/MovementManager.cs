/*
 * Holds the profile's movements and turns them into a normalised profile shape. Initialise must
 * run first: it fills Movements from a MovementFactory, and until then Movements is null, so
 * enumerating SpeedMovements or calling Redraw would throw. Redraw asks a DraftMovementsBuilder
 * for layout drafts, which depend on the current control mode and on whether the start optimiser
 * is enabled. It pushes each draft's line into the matching movement, then builds one closed path
 * through the visible movements in unit coordinates.
 */
namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using FenveZa.Common.Utils.General;
    using Drafts;
    using Parameters;
    using SelectableParameters;
    using ViewModels;

    /// <summary>
    /// Manages a collection of <see cref="Movement"/> instances.
    /// </summary>
    public class MovementManager
    {
        private readonly ControlModeManagerViewModel _controlModeManager;
        private readonly StartOptimiserViewModel _startOptimiser;

        /// <summary>
        /// Initializes a new instance of the MovementManager class.
        /// </summary>
        /// <param name="controlModeManager">Control mode manager</param>
        /// <param name="startOptimiser">Start optimiser</param>
        internal MovementManager(ControlModeManagerViewModel controlModeManager, StartOptimiserViewModel startOptimiser)
        {
            Requires.NotNull(controlModeManager, "controlModeManager");
            Requires.NotNull(startOptimiser, "startOptimiser");

            _controlModeManager = controlModeManager;
            _startOptimiser = startOptimiser;
        }

        /// <summary>
        /// Gets the movements collection.
        /// </summary>
        /// <value>The movements collection.</value>
        public IEnumerable<Movement> Movements { get; private set; }

        /// <summary>
        /// Gets the visible speed movements collection.
        /// </summary>
        /// <value>The speed movements collection.</value>
        public IEnumerable<Movement> SpeedMovements
        {
            // Filtering uses the suffix of the enum name and runs again on every enumeration, so
            // it reflects visibility changes made after Initialise.
            get { return Movements.Where(s => s.MovementType.ToString().EndsWith("Speed") && s.IsVisible); }
        }

        /// <summary>
        /// Initialises known movements.
        /// </summary>
        /// <param name="parameterFactory">Parameter factory</param>
        /// <param name="selectableParameterFactory">Selectable parameter factory</param>
        internal void Initialise(ParameterFactory parameterFactory, SelectableParameterFactory selectableParameterFactory)
        {
            Requires.NotNull(parameterFactory, "parameterFactory");
            Requires.NotNull(selectableParameterFactory, "selectableParameterFactory");

            var movementFactory = new MovementFactory(parameterFactory, selectableParameterFactory);
            Movements = movementFactory.CreateMovements();
        }

        /// <summary>
        /// Redraws the list of movements.
        /// </summary>
        /// <returns>PathGeometry of profile</returns>
        internal PathGeometry Redraw()
        {
            // Drafts are rebuilt on every redraw, so a change of control mode or of the optimiser
            // switch is picked up here.
            var draftMovementsBuilder = new DraftMovementsBuilder(_controlModeManager.ElevatorControlMode, _startOptimiser.IsEnabled);
            draftMovementsBuilder.Build();
            var draftMovements = draftMovementsBuilder.DraftMovements;

            foreach (var movement in Movements)
            {
                // Only the first draft of a given type is used, and a movement with no draft gets
                // the parameterless update instead.
                var draft = draftMovements.FirstOrDefault(s => s.MovementType.Equals(movement.MovementType));

                if (draft != null)
                {
                    movement.UpdateFractionalPoints(draft.FractionalLine.Point1, draft.FractionalLine.Point2);
                }
                else
                {
                    movement.UpdateFractionalPoints();
                }
                
                // Raised after the points are updated, so listeners see the new positions.
                movement.RaisedResized();
            }
            return GetFractionalProfileGeometry();
        }

        /// <summary>
        /// Movements add segments in collection order, and hidden ones add nothing, so the next
        /// visible segment joins straight on from the previous end point.
        /// </summary>
        private PathGeometry GetFractionalProfileGeometry()
        {
            var profileSegments = new PathSegmentCollection();

            foreach (var movement in Movements)
            {
                if (movement.IsVisible)
                {
                    // Fractional Y grows upward while WPF Y grows downward, so it is flipped: an
                    // end point of (0.25, 0.6) becomes (0.25, 0.4).
                    var lastPoint = new Point(movement.FractionalPoint2.X, 1.0 - movement.FractionalPoint2.Y);
                    
                    // Jerk movements are drawn as curves, with FractionalPoint3 as the quadratic
                    // control point.
                    if (movement is JerkMovement)
                    {
                        var movement2 = movement as JerkMovement;
                        var bezierPoint = new Point(movement2.FractionalPoint3.X, 1.0 - movement2.FractionalPoint3.Y);
                        profileSegments.Add(new QuadraticBezierSegment(bezierPoint, lastPoint, true));
                    }
                    else
                    {
                        profileSegments.Add(new LineSegment(lastPoint, true));
                    }
                }
            }

            PathFigure fractionalProfileFigure;
            fractionalProfileFigure = new PathFigure();
            // The figure starts at the bottom-left corner and is closed and filled, so the last
            // visible end point is joined back to (0, 1) and the area under the profile forms a
            // filled region.
            fractionalProfileFigure.StartPoint = new Point(0.0, 1.0);
            fractionalProfileFigure.IsClosed = true;
            fractionalProfileFigure.IsFilled = true;
            fractionalProfileFigure.Segments = profileSegments;

            return new PathGeometry(new[] { fractionalProfileFigure });
        }
    }
}
