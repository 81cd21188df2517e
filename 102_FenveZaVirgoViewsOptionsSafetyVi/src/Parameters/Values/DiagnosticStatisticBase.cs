/*
 * View-model statistics derived from one or more parameters. The base keeps the source parameters,
 * takes unit symbol, tooltip and user unit from them, and holds CalculatedValue, which logs a
 * trace message and notifies only when the value changes. Subclasses compute the value in
 * UpdateCalculatedValue, which a caller must invoke; the base forwards only user-unit changes of
 * the parameters, not value changes. ParameterValueAverager keeps a moving window of recent raw
 * values, and ParameterValueDifferencer subtracts one averager's result from another's, so for one
 * sample both averagers must be updated before the differencer.
 */
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Common.Utils.Weak;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    public abstract class DiagnosticStatisticBase : ViewModelBase, IUserUnitObject
    {
        protected static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Starts at 0, so a first computed value of 0 raises neither a log message nor a change
        /// notification.
        /// </summary>
        private long _calculatedValue;

        protected abstract string CalculatedValueChangedLogMessage (long previousValue, long newValue);

        public IEnumerable<IParameter> Parameters { get; }

        public long CalculatedValue
        {
            get
            {
                return _calculatedValue;
            }

            protected set
            {
                if (_calculatedValue == value)
                {
                    return;
                }

                // The message is built before the assignment, so it receives the old value as
                // previousValue.
                Logger.Trace(CalculatedValueChangedLogMessage(_calculatedValue, value));

                _calculatedValue = value;

                RaisePropertyChanged(nameof(CalculatedValue));
            }
        }

        public abstract void UpdateCalculatedValue();

        public virtual string UnitSymbol {
            get
            {
                // Null when there are no parameters.
                return Parameters.FirstOrDefault()?.UnitSymbol;
            }
        }

        public virtual string UnitToolTip
        {
            get
            {
                return Parameters.FirstOrDefault()?.UnitToolTip;
            }
        }
        public virtual UserUnit UserUnit
        {
            get
            {
                // Uses the first parameter that is an IUserUnitObject, or null if none is; the
                // setter throws, so the unit can only follow the parameters.
                return Parameters.OfType<IUserUnitObject>().Select(parameter => parameter.UserUnit).FirstOrDefault();
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        public DiagnosticStatisticBase(params IParameter[] sourceParameters)
        {
            // A caller passing an explicit null array gets an empty sequence here, so the getters
            // above do not meet a null collection.
            Parameters = sourceParameters ?? Enumerable.Empty<IParameter>();

            foreach(IParameter parameter in Parameters)
            {
                // Subscribes through a WeakEventListener that holds this instance and routes each
                // parameter's PropertyChanged to OnParameter_PropertyChanged.
                WeakEventListener<DiagnosticStatisticBase, object, PropertyChangedEventArgs> propertyChangedListener = new WeakEventListener<DiagnosticStatisticBase, object, PropertyChangedEventArgs>(this)
                {
                    OnEventAction = (instance, sender, args) => instance.OnParameter_PropertyChanged(instance, sender, args)
                };

                parameter.PropertyChanged += new PropertyChangedEventHandler(propertyChangedListener.OnEvent);
            }
        }

        private void OnParameter_PropertyChanged(object source, object sender, PropertyChangedEventArgs args)
        {
            // Only a parameter's UserUnit change is re-raised; a Value change does not trigger
            // UpdateCalculatedValue.
            if(args.PropertyName == nameof(UserUnit))
            {
                RaisePropertyChanged(nameof(UserUnit));
            }
        }
    }

    public class ParameterValueAverager : DiagnosticStatisticBase
    {
        /// <summary>
        /// Holds up to AveragingSize of the latest raw values, oldest first.
        /// </summary>
        private readonly Queue<long> _rawValues;

        internal ParameterValueAverager(IParameter parameter)
            : base(parameter)
        {
            Parameter = parameter;
            _rawValues = new Queue<long>();
        }

        /// <summary>
        /// Defaults to 0; any value of 1 or less disables averaging.
        /// </summary>
        public int AveragingSize { get; set; }

        protected override string CalculatedValueChangedLogMessage(long previousValue, long newValue)
        {
            return
                $"Changing average value of parameter {Parameter?.Identifier} from {previousValue} to {newValue}, based on {AveragingSize} actual values.";
        }

        internal IParameter Parameter { get; }

        public override void UpdateCalculatedValue()
        {
            if (Parameter == null)
            {
                return;
            }

            long rawValue = Parameter.Value.AsLong;

            Logger.Trace($"Raw value of parameter {Parameter.Identifier} is {rawValue}.");

            // With a window of 3, samples 10, 20 and 40 average 23.33, stored as 23; a fourth
            // sample of 70 drops the 10 and gives 43. The cast truncates toward zero, so -2.5
            // becomes -2.
            if(AveragingSize > 1)
            {
                try
                {
                    _rawValues.Enqueue(rawValue);

                    // Trims after enqueuing, so lowering AveragingSize shrinks the window on the
                    // next update.
                    while (_rawValues.Count > AveragingSize)
                    {
                        _rawValues.Dequeue();
                    }

                    double average = _rawValues.Average(i => i);

                    CalculatedValue = (long)average;
                }
                catch (Exception exception)
                {
                    Logger.Warn($"Failed to calculate average value for parameter {Parameter.Identifier}: " + exception.Message);

                    // Falls back to the unaveraged raw value.
                    CalculatedValue = rawValue;
                }
            }
            else
            {
                // Raw values are not queued on this path, so the queue keeps whatever it held from
                // earlier averaging.
                CalculatedValue = rawValue;
            }
        }
    }

    internal sealed class ParameterValueDifferencer : DiagnosticStatisticBase
    {
        private ParameterValueAverager _averagerA;
        private ParameterValueAverager _averagerB;

        /// <summary>
        /// Both averagers must be non-null because their Parameters are read for the base
        /// constructor; the unit getters follow averagerA's parameter as the first one.
        /// </summary>
        internal ParameterValueDifferencer(ParameterValueAverager averagerA, ParameterValueAverager averagerB)
            : base(averagerA.Parameter, averagerB.Parameter)
        {
            _averagerA = averagerA;
            _averagerB = averagerB;
        }

        protected override string CalculatedValueChangedLogMessage(long previousValue, long newValue)
        {
            return
                $"Changing difference value of parameter {_averagerA?.Parameter?.Identifier} and {_averagerB?.Parameter.Identifier} from {previousValue} to {newValue}.";
        }

        public override void UpdateCalculatedValue()
        {
            if (_averagerA == null || _averagerB == null)
            {
                return;
            }

            // Reads the averagers' current results without updating them; with A at 100 and B at
            // 40 the result is 60.
            CalculatedValue = _averagerA.CalculatedValue - _averagerB.CalculatedValue;
        }
    }
}
