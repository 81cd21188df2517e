namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters
{
    using System;

    using DriveViewCommon.Parameters;

    using NLog;

    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;

    /// <summary>
    /// Expanded parameter view model that adds functionality to restore
    /// an original value of a parameter once changed.
    /// </summary>
    internal class RevertibleParameter : LiveToolParameter
    {
        #region fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Null means no original value is held; once set, it stays until the value is restored.
        /// </summary>
        private PValue? _originalValue;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RevertibleParameter"/> class.
        /// </summary>
        /// <param name="parameterName">
        /// The parameter name.
        /// </param>
        /// <param name="data">
        /// The data.
        /// </param>
        public RevertibleParameter(string parameterName, IParameters data)
            : base(parameterName, data)
        {
        }

        /// <summary>
        /// Saves the original value if it has not previously been saved,
        /// and then applies the new value this overrides any restored value.
        /// </summary>
        /// <param name="newValue">
        /// The new value being written to the parameter.
        /// </param>
        internal void SaveOriginalValueAndAmendCurrentValue(PValue newValue)
        {
            // Only the first saved value is kept; later calls do not overwrite it until a restore
            // clears it.
            if (!this._originalValue.HasValue)
            {
                // When the new value equals the current one, nothing is saved or written, and a
                // later call may still save.
                if (!this.Value.Equals(newValue))
                {
                    Logger.Debug(
                        "Saving current value {0} of parameter {1} ({2}) before changing it to {3}",
                        this.Value,
                        this.Identifier,
                        this.Caption,
                        newValue);
                    // The original is stored before the write, so it holds the value from before
                    // this change.
                    this._originalValue = this.Value;
                    this.Value = newValue;
                }
            }
            else if (!this.Value.Equals(newValue))
            {
                this.Value = newValue;
            }
        }

        /// <summary>
        /// Saves the original value if it has not previously been saved.
        /// </summary>
        internal void SaveOriginalValue()
        {
            if (!this._originalValue.HasValue)
            {
                Logger.Debug("Saving current value {0} of parameter {1} ({2})", this.Value, this.Identifier, this.Caption);
                // The current value is saved even if it later stays unchanged; the restore then
                // writes nothing.
                this._originalValue = this.Value;
            }
        }

        /// <summary>
        /// Removes the current value of this revertible drive parameter
        /// and restores the original value if it was previously saved.
        /// </summary>
        internal void RestoreOriginalValue()
        {
            if (this._originalValue.HasValue)
            {
                // The write is skipped when the value already matches the original.
                if (this.Value != this._originalValue.Value)
                {
                    Logger.Debug(
                        "Restoring parameter {0} ({1}) from {2} to its original value {3}",
                        this.Identifier,
                        this.Caption,
                        this.Value,
                        this._originalValue.Value);
                    this.Value = this._originalValue.Value;
                }

                // Clearing the stored value allows a new original to be saved in the next cycle,
                // and makes a second restore do nothing.
                this._originalValue = null;
            }
        }
    }
}
