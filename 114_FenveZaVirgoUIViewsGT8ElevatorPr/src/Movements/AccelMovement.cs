namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements
{
    using System.Collections.Generic;
    using Parameters;
    using Strings;
    using Travel;
    using ViewModels;

    /// <summary>
    /// Represents an acceleration movement.
    /// </summary>
    public class AccelMovement : Movement
    {
        /// <summary>
        /// Initializes a new instance of the AccelMovement class.
        /// </summary>
        /// <param name="movementType">Movement type</param>
        /// <param name="movementParameter">Movement parameter</param>
        public AccelMovement(MovementType movementType, IMovementParameter movementParameter)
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
                // The tooltip always holds the single acceleration entry; MovementParameter is not
                // checked here.
                var header = Caption;

                var models = new List<GraphMeasurement> 
                { 
                    new GraphMeasurement(SR.Acceleration, Accel, SR.AccelerationUnitSymbol) 
                };
                return new GraphToolTipViewModel(header, models);
            }
        }

        /// <summary>
        /// Gets or sets the acceleration in mm/s2 (millimetres per second per second).
        /// </summary>
        /// <value>The acceleration in mm/s2 (millimetres per second per second).</value>
        internal int Accel { get; set; }

        /// <summary>
        /// Copies the parameter value.
        /// </summary>
        protected override void CopyParameterValue()
        {
            // ValueAsInt is copied once into Accel; later changes to the parameter reach the
            // tooltip only when this copy runs again.
            Accel = MovementParameter.ValueAsInt;
        }
    }
}
