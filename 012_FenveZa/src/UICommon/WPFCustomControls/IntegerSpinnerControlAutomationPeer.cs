namespace FenveZa.UICommon.WPFCustomControls
{
    using System;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Automation.Provider;

    /// <summary>
    /// Represents the AutomationPeer for IntegerSpinner control.
    /// </summary>
    public class IntegerSpinnerControlAutomationPeer : FrameworkElementAutomationPeer, IRangeValueProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntegerSpinnerControlAutomationPeer"/> class.
        /// </summary>
        /// <param name="owner">The owner IntegerSpinnerControl.</param>
        public IntegerSpinnerControlAutomationPeer(FrameworkElement owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Gets the AutomationControlType.
        /// </summary>
        /// <returns>AutomationControlType for the control.</returns>
        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            // Together with the RangeValue pattern below, this lets screen readers read and set
            // the number as a range.
            return AutomationControlType.Spinner;
        }

        /// <summary>
        /// Gets the class name for the automation element.
        /// </summary>
        /// <returns>The automation class name.</returns>
        protected override string GetClassNameCore()
        {
            return "IntegerSpinnerControl";
        }

        /// <summary>
        /// Gets the control pattern that is associated with the specified System.Windows.Automation.Peers.PatternInterface.
        /// </summary>
        /// <param name="patternInterface">Specifies the pattern interface to be supported by an automation peer.</param>
        /// <returns>The object that supports the specified pattern, or null if unsupported.</returns>
        public override object GetPattern(PatternInterface patternInterface)
        {
            if (patternInterface == PatternInterface.RangeValue)
            {
                // The peer itself implements IRangeValueProvider, so it serves that pattern
                // directly.
                return this;
            }

            return base.GetPattern(patternInterface);
        }

        /// <summary>
        /// Sets the value for the provider.
        /// </summary>
        /// <param name="value">The value to be set.</param>
        public void SetValue(double value)
        {
            ((IntegerSpinnerControl)Owner).Value = (int)value;
        }

        /// <summary>
        /// Gets the value of the control.
        /// </summary>
        public double Value
        {
            get
            {
                return ((IntegerSpinnerControl)Owner).Value;
            }

            // The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2. The result
            // then goes through the control's own clamping in OnValueChanged.
            set
            {
                ((IntegerSpinnerControl)Owner).Value = (int)value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the value of the control is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // Read-only only mirrors the owner's enabled state. Assigning it throws.
                return !this.IsEnabled();
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the maximum supported value.
        /// </summary>
        public double Maximum
        {
            get
            {
                return ((IntegerSpinnerControl)Owner).MaximumValue;
            }

            // Goes through OnCoerceMaximum, so a maximum below MinimumValue becomes MinimumValue.
            set
            {
                ((IntegerSpinnerControl)Owner).MaximumValue = (int)value;
            }
        }

        /// <summary>
        /// Gets the minimum supported value.
        /// </summary>
        public double Minimum
        {
            get
            {
                return ((IntegerSpinnerControl)Owner).MinimumValue;
            }

            set
            {
                ((IntegerSpinnerControl)Owner).MinimumValue = (int)value;
            }
        }

        /// <summary>
        /// Gets a large step for the control value
        /// </summary>
        public double LargeChange
        {
            get
            {
                // Both LargeChange and SmallChange map to IncrementValue, so setting either
                // changes both.
                return ((IntegerSpinnerControl)Owner).IncrementValue;
            }

            set
            {
                ((IntegerSpinnerControl)Owner).IncrementValue = (int)value;
            }
        }

        /// <summary>
        /// Gets a small step for the control value
        /// </summary>
        public double SmallChange
        {
            get
            {
                return ((IntegerSpinnerControl)Owner).IncrementValue;
            }

            set
            {
                ((IntegerSpinnerControl)Owner).IncrementValue = (int)value;
            }
        }
    }
}
