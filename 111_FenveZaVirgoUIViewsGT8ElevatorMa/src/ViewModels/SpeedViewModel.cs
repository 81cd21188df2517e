/*
 * Keeps the elevator speed settings consistent by recomputing the rotating speed parameter and
 * writing it back whenever linear speed, sheave diameter, roping or either gear ratio term
 * changes. It also drives a geared or ungeared choice: switching to ungeared stores the current
 * ratio and sets 1:1, and switching back restores it. Initialise must run before any other member
 * is used, because every parameter property is null until then and the event wiring happens there.
 */
using System;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Parameters;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.ViewModels
{
    public class SpeedViewModel : Common.Utils.MVVM.ViewModels.ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Holds the numerator and denominator saved when the user switches to ungeared. Null means
        /// nothing is saved, either because the user never switched or because the ratio was
        /// already restored.
        /// </summary>
        private Tuple<int, int> _lastGearRatioWhenGeared;
        /// <summary>
        /// Created lazily on the first read of GearedCommand and reused afterwards.
        /// </summary>
        private ICommand _gearedCommand;

        // <summary>
        // <Ex00NominalElevatorSpeedRpm />Nominal Elevator Rotating Speed
        // </summary>
        public ICachedToolParameter RotatingSpeedParameter { get; private set; }

        // <summary>
        // <Ex00NominalElevatorSpeed />Nominal Elevator Linear Speed
        // </summary>
        public ICachedToolParameter LinearSpeedParameter { get; private set; }

        // <summary>
        // <Ex00SheaveDiameter />Sheave Diameter
        // </summary>
        public ICachedToolParameter SheaveDiameterParameter { get; private set; }

        // <summary>
        // <Ex00Roping />Roping
        // </summary>
        public ICachedToolParameter RopingParameter { get; private set; }

        // <summary>
        // <Ex00GearboxRatioNumerator />Gear Ratio Numerator
        // </summary>
        public ICachedToolParameter GearRatioNumeratorParameter { get; private set; }

        // <summary>
        // <Ex00GearRatioDenominator />Gear Ratio Denominator
        // </summary>
        public ICachedToolParameter GearRatioDenominatorParameter { get; private set; }

        // <summary>
        // <MaxReferenceClamp />Reference chain maximum limit
        // </summary>
        public ICachedToolParameter MaxReferenceClampParameter { get; private set; }

        // <summary>
        // <OverSpeedThreshold />Overspeed threshold as a percentage of nominal speed
        // </summary>
        public ICachedToolParameter OverSpeedThresholdParameter { get; private set; }

        // <summary>
        // Gets a value indicating whether parameter "Ex00GearboxRatioNumerator" does not equal parameter "Ex00GearRatioDenominator".
        // </summary>
        public bool IsGeared
        {
            get { return GearRatioNumeratorParameter.Value != GearRatioDenominatorParameter.Value; }
        }


        // <summary>
        // Gets the command that handles the geared radio button.
        // </summary>
        public ICommand GearedCommand => _gearedCommand ?? (_gearedCommand = new DelegateCommand<bool>(ChangeIsGearedCommand));

        /// <summary>
        /// All eight parameters are created before any handler is subscribed, so no handler can run
        /// against a parameter that is still null.
        /// </summary>
        internal void Initialise( ParameterFactory parameterFactory )
        {
            Logger.Info( "Initialising speed parameters" );
            RotatingSpeedParameter = parameterFactory.CreateParameter( "Ex00NominalElevatorSpeedRpm" );
            LinearSpeedParameter = parameterFactory.CreateParameter( "Ex00NominalElevatorSpeed" );
            SheaveDiameterParameter = parameterFactory.CreateParameter( "Ex00SheaveDiameter" );
            RopingParameter = parameterFactory.CreateParameter( "Ex00Roping" );
            GearRatioNumeratorParameter = parameterFactory.CreateParameter( "Ex00GearboxRatioNumerator" );
            GearRatioDenominatorParameter = parameterFactory.CreateParameter( "Ex00GearRatioDenominator" );
            MaxReferenceClampParameter = parameterFactory.CreateParameter( "MaxReferenceClamp" );
            OverSpeedThresholdParameter = parameterFactory.CreateParameter( "OverSpeedThreshold" );

            // Recalculate rotating speed when its correlated parameters change
            LinearSpeedParameter.ParameterValueChanged += OnCalculationInputParameter_ParameterValueChanged;
            SheaveDiameterParameter.ParameterValueChanged += OnCalculationInputParameter_ParameterValueChanged;
            RopingParameter.ParameterValueChanged += OnCalculationInputParameter_ParameterValueChanged;
            // Both gear ratio terms carry two handlers each: this one for the recalculation and
            // the one below for the geared state.
            GearRatioNumeratorParameter.ParameterValueChanged += OnCalculationInputParameter_ParameterValueChanged;
            GearRatioDenominatorParameter.ParameterValueChanged += OnCalculationInputParameter_ParameterValueChanged;

            // Update gearing radio buttons
            GearRatioNumeratorParameter.ParameterValueChanged += OnGearRatioParameter_ParameterValueChanged;
            GearRatioDenominatorParameter.ParameterValueChanged += OnGearRatioParameter_ParameterValueChanged;
            Logger.Info( "Initialised speed parameters" );
        }

        /// <summary>
        /// A change to any one input triggers a full recalculation from all five current values.
        /// RotatingSpeedParameter itself has no handler, so writing it here does not start another
        /// round.
        /// </summary>
        private void OnCalculationInputParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            try
            {
                var rotatingSpeed = CalculateRotatingSpeed();
                RotatingSpeedParameter.Value = new PValue( rotatingSpeed, 2 );
            }
            catch (Exception ex)
            {
                // If reading the inputs or computing fails, the failure is only logged and the
                // rotating speed is not updated.
                Logger.Warn(ex, "Failed to calculate elevator rotating speed");
            }
        }

        /// <summary>
        /// The bool argument is the geared state chosen by the radio button.
        /// </summary>
        private void ChangeIsGearedCommand(bool isGeared)
        {
            if (isGeared)
            {
                // If the last geared value is unknown, increment the numerator.
                if (_lastGearRatioWhenGeared == null)
                {
                    // Bumping the numerator makes it differ from the denominator. From 1:1 this
                    // gives 2:1, so IsGeared turns true.
                    int gearRatioNumerator = GearRatioNumeratorParameter.Value.AsInt;
                    gearRatioNumerator++;
                    GearRatioNumeratorParameter.Value = new PValue( gearRatioNumerator );
                }
                else
                {
                    GearRatioNumeratorParameter.Value = new PValue( _lastGearRatioWhenGeared.Item1 );
                    GearRatioDenominatorParameter.Value = new PValue( _lastGearRatioWhenGeared.Item2 );
                    // Clearing the saved ratio means a later switch to geared without a new save
                    // falls back to incrementing the numerator.
                    _lastGearRatioWhenGeared = null;
                }
            }
            else
            {
                // Remember the gear ratio, then set a 1:1 ratio.
                _lastGearRatioWhenGeared = new Tuple<int, int>( GearRatioNumeratorParameter.Value.AsInt, GearRatioDenominatorParameter.Value.AsInt );
                // Example: with a 3:1 ratio, 3 and 1 are saved and the parameters become 1:1;
                // choosing geared again restores 3:1.
                GearRatioNumeratorParameter.Value = new PValue( 1 );
                GearRatioDenominatorParameter.Value = new PValue( 1 );
            }

            // Notify that the geared property has changed
            RaisePropertyChanged( () => IsGeared );
        }

        private void OnGearRatioParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Keeps the radio buttons in step when a gear term changes from anywhere, not only
            // through the command.
            RaisePropertyChanged( () => IsGeared );
        }

        // <summary>
        // Calculates the rotating speed from the linear speed, sheave diameter, roping and gear ratio.
        // </summary>
        private double CalculateRotatingSpeed()
        {
            int linearSpeed = LinearSpeedParameter.Value.AsInt;
            int sheaveDiameter = SheaveDiameterParameter.Value.AsInt;
            int roping = RopingParameter.Value.AsInt;
            int gearRatioNumerator = GearRatioNumeratorParameter.Value.AsInt;
            int gearRatioDenominator = GearRatioDenominatorParameter.Value.AsInt;
            // Rotating speed is linear speed times roping times the gear ratio times 60, divided
            // by pi times the sheave diameter. For example, linear speed 2, roping 2, ratio 1:1
            // and diameter 1 give 240 / pi, about 76.39. The divisor is a double, so a zero
            // diameter or denominator yields infinity or NaN rather than an exception.
            return ( linearSpeed * roping * gearRatioNumerator * 60 ) / ( Math.PI * sheaveDiameter * gearRatioDenominator );
        }
    }
}
