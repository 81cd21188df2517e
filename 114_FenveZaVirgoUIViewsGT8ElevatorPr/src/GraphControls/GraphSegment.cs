using System;
using System.Windows;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.GraphControls
{
    /// <summary>
    /// A specific segment of any line for an axis
    /// </summary>
    public abstract class GraphSegment : GraphElement
    {
        #region Dependency Properties
        public static readonly DependencyProperty MovementProperty =
            DependencyProperty.Register("Movement", typeof(Movement), typeof(GraphSegment), 
            new PropertyMetadata(OnMovementChanged));
        #endregion

        #region properties
        [System.ComponentModel.Category("Custom")]
        public Movement Movement
        {
            get { return (Movement)GetValue(MovementProperty); }
            set { SetValue(MovementProperty, value); }
        }

        /// <summary>
        /// One of two redraw triggers: the control resizing. The other is the Movement raising
        /// Resized.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            ResizeSegment();
        }

        /// <summary>
        /// Resizes the segment linewhen the window changes size
        /// </summary>
        protected virtual void ResizeSegment()
        {
            // The movement initialize the zero point.  Wait till it is valid to start
            if (Movement == null)
            {
                // No movement means no fractional points to scale, so StartPoint and EndPoint keep
                // their previous values.
                return;
            }

            // Don't try to divide by zero if the control hasn't been sized yet
            if (ActualWidth.Equals(0) || ActualHeight.Equals(0))
            {
                return;
            }

            // Scales the movement's fractional points to pixels. The Y values are flipped because
            // WPF y grows downward. Example: 200x100 control, point (0.25, 0.8) gives (50, 20).
            double rx1 = ActualWidth * Movement.FractionalPoint1.X;
            double rx2 = ActualWidth * Movement.FractionalPoint2.X;
            double ry1 = ActualHeight * (1 - Movement.FractionalPoint1.Y);
            double ry2 = ActualHeight * (1 - Movement.FractionalPoint2.Y);

            StartPoint = new Point(rx1, ry1);
            EndPoint = new Point(rx2, ry2);
        }

        /// <summary>
        /// Metadata has no default value, so Movement starts null and this runs only when it is
        /// assigned.
        /// </summary>
        private static void OnMovementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphSegment me = d as GraphSegment;
            if (me != null)
            {
                // The callback is static, so it routes the change to the instance that owns the
                // property.
                me.WireUpHandler();
            }
        }

        private void WireUpHandler()
        {
            if (Movement == null)
            {
                return;
            }
            // Lets changes inside the movement redraw the segment, not just control resizes.
            Movement.Resized += OnMovement_Resized;
        }

        private void OnMovement_Resized(object sender, EventArgs e)
        {
            ResizeSegment();
        }
        #endregion
    }
}
