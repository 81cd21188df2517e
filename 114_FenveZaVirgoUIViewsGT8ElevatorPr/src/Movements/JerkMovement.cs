namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements
{
    using System.Collections.Generic;
    using System.Windows;
    using Parameters;
    using Strings;
    using Travel;
    using ViewModels;

    /// <summary>
    /// A jerk: the acceleration changing from Accel1 to Accel2 (its ramp sets them), drawn as a curve.
    /// </summary>
    public class JerkMovement : Movement
    {
        public JerkMovement(MovementType movementType, IMovementParameter movementParameter)
            : base(movementType, movementParameter)
        {
        }

        public override GraphToolTipViewModel ToolTip
        {
            get
            {
                var models = new List<GraphMeasurement>
                {
                    new GraphMeasurement(SR.Jerk, Jerk, SR.JerkUnitSymbol),
                    new GraphMeasurement(SR.FromAcceleration, Accel1, SR.AccelerationUnitSymbol),
                    new GraphMeasurement(SR.ToAcceleration, Accel2, SR.AccelerationUnitSymbol)
                };
                return new GraphToolTipViewModel(Caption, models);
            }
        }

        /// <summary>
        /// Gets the jerk in mm/s3.
        /// </summary>
        internal int Jerk { get; private set; }

        internal int Accel1 { get; set; }

        internal int Accel2 { get; set; }

        /// <summary>
        /// The curve's control point: level with the end where the acceleration is zero, so the speed curve runs
        /// into the speed line there without a corner.
        /// </summary>
        public Point FractionalPoint3 { get; private set; }

        internal override void UpdateFractionalPoints(Point fractionalPoint1, Point fractionalPoint2)
        {
            double middle = (fractionalPoint1.X + fractionalPoint2.X) / 2;
            FractionalPoint3 = new Point(middle, Accel1 == 0 ? fractionalPoint1.Y : fractionalPoint2.Y);
            base.UpdateFractionalPoints(fractionalPoint1, fractionalPoint2);
        }

        protected override void CopyParameterValue()
        {
            Jerk = MovementParameter.ValueAsInt;
        }
    }
}
