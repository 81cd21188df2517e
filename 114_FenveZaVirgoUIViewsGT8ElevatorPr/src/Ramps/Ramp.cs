/*
 * Models one acceleration or deceleration ramp as three movements in a fixed order: a first jerk
 * phase, a constant-acceleration phase and a second jerk phase. Initialise copies the acceleration
 * into the jerk phases as their boundary values and subscribes to parameter changes, so later
 * acceleration edits keep the jerk phases in step and any edit asks listeners to resize. The ramp
 * does not own its bounding speeds: Redraw receives them from outside or clears them. The speed,
 * travel and tooltip properties are recomputed from the current values on each read.
 */
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Strings;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Travel;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Ramps
{
    public class Ramp : ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly RampType _rampType;
        private readonly string _caption;
        private readonly string _name;
        private readonly JerkMovement _jerk1Movement;
        private readonly AccelMovement _accelMovement;
        private readonly JerkMovement _jerk2Movement;
        /// <summary>
        /// Built once in the constructor, in draw order: first jerk, acceleration, second jerk.
        /// </summary>
        private readonly IEnumerable<Movement> _movements;

        /// <summary>
        /// Set only by Redraw. It is null when no visible speed lies on that side of the ramp, and
        /// the matching Speed property then reads 0.
        /// </summary>
        private IMovementParameter _speed1MovementParameter;
        private IMovementParameter _speed2MovementParameter;


        /// <summary>
        /// Raised synchronously with empty args on every Redraw and whenever any of the three
        /// movement parameters changes value.
        /// </summary>
        public event EventHandler ResizeNeeded;

        #region Public properties

        public string Caption { get { return _caption; } }

        public string Name { get { return _name; } }


        public IEnumerable<Movement> Movements
        {
            get { return _movements; }
        }

        public Int32 Speed1
        {
            get
            {
                if (Speed1MovementParameter == null)
                {
                    return 0;
                }
                return Speed1MovementParameter.ValueAsInt;
            }
        }

        public Int32 Speed2
        {
            get
            {
                if (Speed2MovementParameter == null)
                {
                    return 0;
                }
                return Speed2MovementParameter.ValueAsInt;
            }
        }

        public GraphToolTipViewModel ToolTip
        {
            get 
            {
                // A new tooltip is built on each read, and the header's Travel.Time creates a
                // fresh RampTravel from the current speeds, acceleration and jerks.
                var header = string.Format(SR.RampStringFormat, Caption, Travel.Time);
                var measurements = new List<GraphMeasurement>
                                 {
                                     new GraphMeasurement(SR.FromSpeed, Speed1, SR.SpeedUnitSymbol),
                                     new GraphMeasurement(SR.ToSpeed, Speed2, SR.SpeedUnitSymbol)
                                 };

                return new GraphToolTipViewModel(header, measurements);
            }
        }

        /// <summary>
        /// The ramp's time and distance from its speeds, acceleration and jerks as they are now.
        /// </summary>
        public RampTravel Travel
        {
            // Nothing is cached, so each read allocates a new RampTravel.
            get { return new RampTravel(Speed1, Speed2, AccelMovement.Accel, Jerk1Movement.Jerk, Jerk2Movement.Jerk); }
        }

        /// <summary>
        /// X of the first jerk movement's first fractional point, while FractionalX2 takes the X of
        /// the second jerk movement's second point.
        /// </summary>
        public Double FractionalX1
        {
            get { return Jerk1Movement.FractionalPoint1.X; }
        }

        public Double FractionalX2
        {
            get { return Jerk2Movement.FractionalPoint2.X; }
        }

        #endregion

        #region Internal properties
        internal RampType RampType
        {
            get { return _rampType; }
        }

        internal JerkMovement Jerk1Movement
        {
            get { return _jerk1Movement; }
        }

        internal AccelMovement AccelMovement
        {
            get { return _accelMovement; }
        }   

        internal JerkMovement Jerk2Movement
        {
            get { return _jerk2Movement; }
        }

        public Boolean IsVisible { get; internal set; }

        #endregion

        #region Internal mutable properties

        internal IMovementParameter Speed1MovementParameter
        {
            get { return _speed1MovementParameter; }
        }

        internal IMovementParameter Speed2MovementParameter
        {
            get { return _speed2MovementParameter; }
        }
        #endregion


        internal Ramp(RampType rampType, JerkMovement jerk1Movement, AccelMovement accelMovement, JerkMovement jerk2Movement)
        {
            _rampType = rampType;
            _caption = accelMovement.Caption;
            // The ramp type's text is appended to the fixed prefix, so each ramp type yields a
            // distinct name.
            _name = "DistanceArea." + rampType;
            _jerk1Movement = jerk1Movement;
            _accelMovement = accelMovement;
            _jerk2Movement = jerk2Movement;
            // Called last because CreateMovements reads the three movements through the
            // properties; any earlier and the list would hold nulls.
            _movements = CreateMovements();
        }

        public override string ToString()
        {
            return string.Format("'{0}' ramp", Name);
        }

        internal void Initialise()
        {
            Logger.Debug("Initialising {0}", ToString());
            
            // Run before subscribing, so the jerk phases hold the current acceleration even if no
            // parameter change ever fires.
            UpdateAccelInJerkMovements();
            // The acceleration parameter gets two handlers: this one keeps the jerk phases in
            // step, and the one added below only requests a resize.
            AccelMovement.MovementParameter.ParameterValueChanged += OnAccelTravelParameter_ParameterValueChanged;

            Jerk1Movement.MovementParameter.ParameterValueChanged += OnMovementParameter_ParameterValueChanged;
            AccelMovement.MovementParameter.ParameterValueChanged += OnMovementParameter_ParameterValueChanged;
            Jerk2Movement.MovementParameter.ParameterValueChanged += OnMovementParameter_ParameterValueChanged;
        }

        internal void UpdateAccelInJerkMovements()
        {
            // The first jerk rises from zero to the ramp's acceleration and the second falls back
            // to zero; for example, an acceleration of 500 gives the first jerk 0 to 500 and the
            // second 500 to 0.
            Jerk1Movement.Accel1 = 0;
            Jerk1Movement.Accel2 = AccelMovement.Accel;

            Jerk2Movement.Accel1 = AccelMovement.Accel;
            Jerk2Movement.Accel2 = 0;
        }

        internal void Redraw()
        {
            // Used for hidden ramps: with both parameters cleared, Speed1 and Speed2 read 0 and
            // the tooltip shows zero speeds.
            _speed1MovementParameter = null;
            _speed2MovementParameter = null;
            RaiseResizeNeeded();
            RaiseAllPropertiesChanged();
        }

        internal void Redraw(IMovementParameter speed1MovementParameter, IMovementParameter speed2MovementParameter)
        {
            _speed1MovementParameter = speed1MovementParameter;
            _speed2MovementParameter = speed2MovementParameter;
            RaiseResizeNeeded();
            RaiseAllPropertiesChanged();
        }

        private IEnumerable<Movement> CreateMovements()
        {
            return new List<Movement>
                           {
                               Jerk1Movement,
                               AccelMovement,
                               Jerk2Movement
                           };
        }

        #region Private event handlers

        /// <summary>
        /// Shared by all three movement parameters. A value change only requests a resize and
        /// raises no property notifications itself.
        /// </summary>
        private void OnMovementParameter_ParameterValueChanged(Object sender, Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events.ParameterValueChangedEventArgs e)
        {
            RaiseResizeNeeded();
        }

        private void RaiseResizeNeeded()
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot lead to a null invocation.
            var handler = ResizeNeeded;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnAccelTravelParameter_ParameterValueChanged(Object sender, Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events.ParameterValueChangedEventArgs e)
        {
            // Keeps the jerk phases' boundary accelerations equal to the acceleration phase's
            // value after each edit.
            UpdateAccelInJerkMovements();
        }
        #endregion
    }    
}
