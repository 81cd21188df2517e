namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements
{
    using System.Collections.Generic;
    using Parameters;
    using Strings;
    using Travel;
    using ViewModels;

    /// <summary>
    /// Represents a speed movement.
    /// </summary>
    public class SpeedMovement : Movement
    {
        /// <summary>
        /// Initializes a new instance of the SpeedMovement class.
        /// </summary>
        /// <param name="movementType">Movement type</param>
        /// <param name="movementParameter">Movement parameter</param>
        public SpeedMovement(MovementType movementType, IMovementParameter movementParameter)
            : base(movementType, movementParameter)
        {
        }

        /// <summary>
        /// Gets the movement tool tip (for display on the movements canvas).
        /// </summary>
        /// <value>The tool tip.</value>
        public override GraphToolTipViewModel ToolTip
        {
            get
            {
                // Unlike the acceleration tooltip, the speed entry is left out when there is no
                // parameter, so the tooltip may show only the caption.
                var header = Caption;

                var models = new List<GraphMeasurement>();

                if (MovementParameter != null)
                {
                    models.Add(new GraphMeasurement(SR.Speed, Speed, SR.SpeedUnitSymbol));  
                }

                return new GraphToolTipViewModel(header, models);
            }
        }

        /// <summary>
        /// Gets or sets the speed in mm/s (millimetres per second).
        /// </summary>
        /// <value>The speed in mm/s (millimetres per second).</value>
        internal int Speed { get; set; }

        /// <summary>
        /// Copies the parameter value.
        /// </summary>
        protected override void CopyParameterValue()
        {
            // This reads MovementParameter without a null check, so it relies on the parameter
            // being present whenever the copy is made.
            Speed = MovementParameter.ValueAsInt;
        }
    }
}
