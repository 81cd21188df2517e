namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.LabelControls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Movements;
    using DriveViewCommon.Parameters.Contracts;
    using SelectableParameters;

    /// <summary>
    /// Represents the speed editor on the canvas graph.
    /// </summary>
    public class SpeedEditor : Control
    {
        /// <summary>
        /// The movement dependency property.
        /// </summary>
        public static readonly DependencyProperty MovementProperty;

        /// <summary>
        /// The canvas left dependency property.
        /// </summary>
        public static readonly DependencyProperty CanvasLeftProperty;

        /// <summary>
        /// The canvas bottom dependency property.
        /// </summary>
        public static readonly DependencyProperty CanvasBottomProperty;

        /// <summary>
        /// Initializes static members of the SpeedEditor class.
        /// </summary>
        static SpeedEditor()
        {
            // Movement defaults to null, so an editor created before its movement is bound skips
            // layout in OnRenderSizeChanged until a later size change.
            MovementProperty = DependencyProperty.Register("Movement", typeof(Movement), typeof(SpeedEditor), new PropertyMetadata(null));
            CanvasLeftProperty = DependencyProperty.Register("CanvasLeft", typeof(double), typeof(SpeedEditor), new PropertyMetadata(0.0));
            CanvasBottomProperty = DependencyProperty.Register("CanvasBottom", typeof(double), typeof(SpeedEditor), new PropertyMetadata(0.0));
            // Without this override the control would not pick up the implicit style keyed on
            // SpeedEditor, and Template would have no "_contentControl" part to find.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SpeedEditor), new FrameworkPropertyMetadata(typeof(SpeedEditor)));
        }

        /// <summary>
        /// Gets or sets the movement dependency property.
        /// </summary>
        /// <value>The movement dependency property.</value>
        [Category("Custom")]
        public Movement Movement
        {
            get
            {
                return (Movement)this.GetValue(MovementProperty);
            }

            set
            {
                this.SetValue(MovementProperty, value);
            }
        }

        /// <summary>
        /// Gets the left coordinate on the canvas.
        /// </summary>
        /// <value>The left coordinate on the canvas.</value>
        public double CanvasLeft
        {
            get
            {
                return (double)this.GetValue(CanvasLeftProperty);
            }

            internal set
            {
                this.SetValue(CanvasLeftProperty, value);
            }
        }

        /// <summary>
        /// Gets the bottom coordinate on the canvas.
        /// </summary>
        /// <value>The bottom coordinate on the canvas.</value>
        public double CanvasBottom
        {
            get
            {
                return (double)this.GetValue(CanvasBottomProperty);
            }

            internal set
            {
                this.SetValue(CanvasBottomProperty, value);
            }
        }

        /// <summary>
        /// Override the rendering of the control, be careful of using this function.
        /// </summary>
        /// <param name="sizeInfo">New size</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // Movement will be null when the settings dialog is opened
            if (Movement == null)
            {
                return;
            }

            // A zero-sized control gives a zero left and bottom, so layout waits for a real size
            // instead of collapsing the editor onto the origin.
            if (ActualWidth.Equals(0) || ActualHeight.Equals(0))
            {
                return;
            }

            CanvasLeft = GetCanvasLeft();
            // Fractional Y is measured up from the bottom edge, so it scales straight into a
            // Canvas.Bottom offset; for example, Y 0.4 on a 200 px height gives 80.
            CanvasBottom = ActualHeight * Movement.FractionalPoint1.Y;
        }

        private double GetCanvasLeft()
        {
            var contentControl = Template.FindName("_contentControl", this) as ContentControl;
            // 100 is the assumed editor width used when the template has no "_contentControl"
            // part.
            var contentControlWidth = 100.0;

            if (contentControl != null)
            {
                contentControlWidth = contentControl.ActualWidth;
            }

            var left = ActualWidth * Movement.FractionalPoint1.X;
            // This centres the editor over its segment: for example, a width of 500, X from 0.2 to
            // 0.4 and an editor 60 wide give left 100 plus margin (100 - 60) / 2 = 20, so 120 in
            // all.
            var margin = ((ActualWidth * (Movement.FractionalPoint2.X - Movement.FractionalPoint1.X)) - contentControlWidth) / 2;

            left += margin;

            var creepSpeedSegmentName = "SpeedSegment." + SpeedMovementType.CreepSpeed;

            if (contentControl != null)
            {
                // Ad hoc shifting of the start optimizer text box
                var parameter = contentControl.Content as ICachedToolParameter;
                if (parameter != null && parameter.Name == "Ex00StartOptimizerSpeed")
                {
                    // The start optimizer speed editor is moved 10 px left of centre.
                    left -= 10;
                }

                var speedSelectableParameter = contentControl.Content as SpeedSelectableParameter;
                if (speedSelectableParameter != null && speedSelectableParameter.Name.Equals(creepSpeedSegmentName))
                {
                    // The creep speed editor is moved 20 px right of centre; it is matched by
                    // name, built the same way as the "SpeedSegment." names.
                    left += 20;
                }
            }

            return left;
        }
    }
}
