namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements
{
    using System;
    using System.Windows;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
    using Parameters;
    using ViewModels;

    /// <summary>
    /// A segment of the travel profile: its drive value (copied whenever the parameter changes) and where the
    /// schematic graph draws it, in fractions of the graph (hidden when the control mode or start optimiser
    /// leaves it out).
    /// </summary>
    public abstract class Movement : ViewModelBase
    {
        protected Movement(MovementType movementType, IMovementParameter movementParameter)
        {
            MovementType = movementType;
            MovementParameter = movementParameter;
            if (movementParameter != null)
            {
                CopyParameterValue();
                movementParameter.ParameterValueChanged += OnMovementParameter_ParameterValueChanged;
            }
        }

        /// <summary>
        /// Raised when the segment's place or value changed, for the graph segments to redraw.
        /// </summary>
        public event EventHandler Resized;

        public MovementType MovementType { get; private set; }

        public IMovementParameter MovementParameter { get; private set; }

        public string Caption
        {
            get { return MovementParameter == null ? MovementType.ToString() : MovementParameter.Caption; }
        }

        /// <summary>
        /// The segment's place in the travel.
        /// </summary>
        public int SequenceNumber
        {
            get { return (int)MovementType; }
        }

        public bool IsVisible { get; private set; }

        public Point FractionalPoint1 { get; private set; }

        public Point FractionalPoint2 { get; private set; }

        public abstract GraphToolTipViewModel ToolTip { get; }

        public override string ToString()
        {
            return string.Format("{0} movement ({1})", MovementType, MovementParameter == null ? "no parameter" : MovementParameter.Name);
        }

        internal virtual void UpdateFractionalPoints(Point fractionalPoint1, Point fractionalPoint2)
        {
            FractionalPoint1 = fractionalPoint1;
            FractionalPoint2 = fractionalPoint2;
            IsVisible = true;
        }

        /// <summary>
        /// The segment is not part of the profile.
        /// </summary>
        internal void UpdateFractionalPoints()
        {
            IsVisible = false;
        }

        internal void RaisedResized()
        {
            Resized?.Invoke(this, EventArgs.Empty);
            RaiseAllPropertiesChanged();
        }

        protected abstract void CopyParameterValue();

        private void OnMovementParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            CopyParameterValue();
            RaisedResized();
        }
    }
}
