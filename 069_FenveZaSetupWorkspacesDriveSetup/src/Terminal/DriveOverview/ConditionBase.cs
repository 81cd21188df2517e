using System;
using System.Collections.Generic;
using FenveZa.Setup.Resources.Common;
using FenveZa.Setup.ViewModels;
using ICommand = System.Windows.Input.ICommand;
using Brush = System.Windows.Media.Brush;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Terminal.DriveOverview
{
    /// <summary>
    /// Provides generic support for checking the value of a parameter and its outcome
    /// </summary>
    /// <typeparam name="TDataType">Type of data expected</typeparam>
    public abstract class ConditionBase<TDataType> : ConditionBase
    {
        private TDataType _value;

        /// <summary>
        /// Expected value of the condition to be met
        /// </summary>
        public TDataType ExpectedValue { get; protected set; }

        /// <summary>
        /// Value of the condition
        /// </summary>
        public TDataType Value
        {
            get { return _value; }
            set
            {
                // The result is recomputed and the notification raised on every set, even when the
                // value is unchanged.
                _value = value;
                // ConditionMet is updated before the Value notification, so a handler for Value
                // already reads the new result.
                SetConditionResult(value);
                OnPropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// Sets the value from the device
        /// </summary>
        /// <param name="value">Value to set</param>
        protected virtual void SetValue(TDataType value)
        {
            Value = value;
        }

        /// <summary>
        /// Set the condition according to the values
        /// </summary>
        /// <param name="value">Value to compare.</param>
        protected virtual void SetConditionResult(TDataType value)
        {
            // The condition is met when the value equals ExpectedValue by the default comparer.
            // ExpectedValue stays default(TDataType) unless a subclass sets it, so false for bool.
            ConditionMet = EqualityComparer<TDataType>.Default.Equals(value, ExpectedValue);
        }
    }

    /// <summary>
    /// Implements a condition to be met for the drive to spin (Run)
    /// </summary>
    public abstract class ConditionBase : PropertyChangedBase
    {

        /// <summary>
        /// True if the condition has been met (Green), false otherwise (Red)
        /// </summary>
        public bool ConditionMet
        {
            get { return _conditionMet; }
            protected set
            {
                _conditionMet = value;
                OnPropertyChanged(nameof(ConditionMet));
            }
        }

        private bool _conditionMet;

        /// <summary>
        /// Caption for the condition
        /// </summary>
        public string Caption { get; protected set; }

        /// <summary>
        /// (Optional) Resolution text for the condition
        /// </summary>
        public string ResolutionText { get; protected set; }

        /// <summary>
        /// (Optional) ICommand object for resolution
        /// </summary>
        public ICommand ResolutionCommand { get; protected set; }

        /// <summary>
        /// Allows to get a bit from a word
        /// </summary>
        /// <param name="value">Word to get the bit from</param>
        /// <param name="bitNumber">Bit number</param>
        /// <returns>True if the requested bit is sets, false otherwise</returns>
        internal static bool GetBit(int value, int bitNumber)
        {
            // Shift binds tighter than &, so this reads (value >> bitNumber) & 1. Example: value
            // 0b0100 gives true for bit 2 and false for bit 1. C# uses only the low five bits of
            // the shift count, so bitNumber 32 reads bit 0.
            return (value >> bitNumber & 1) != 0;
        }

        /// <summary>
        /// Brush for the active monitoring
        /// </summary>
        public Brush ActiveBrush { get; protected set; } = DefaultToolResources.ToolMonitoringBrush;

        /// <summary>
        /// Brush for the Inactive state
        /// </summary>
        public Brush InActiveBrush { get; protected set; } = DefaultToolResources.ToolInactiveBrush;
    }
}
