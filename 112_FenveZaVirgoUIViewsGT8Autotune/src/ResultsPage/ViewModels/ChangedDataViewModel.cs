namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ResultsPage.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using Main.ViewModels;
    using NLog;
    using Parameters;

    /// <summary>
    /// Defines a view-model that enables the user to revert changed parameters.
    /// </summary>
    internal class ChangedDataViewModel : ViewModelBase
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Holds the <see cref="TunableParameter"/> instances of the active parameter data file.
        /// </summary>
        private IEnumerable<TunableParameter> _tunableParameters;

        /// <summary>
        /// The revert command.
        /// </summary>
        private ICommand _revertCommand;

        /// <summary>
        /// Indicates whether the user pressed the revert command.
        /// </summary>
        private bool _hasReverted;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangedDataViewModel"/> class.
        /// </summary>
        public ChangedDataViewModel()
        {
        }

        /// <summary>
        /// Gets the changed tunable parameters.
        /// </summary>
        /// <value>
        /// The changed tunable parameters.
        /// </value>
        public IEnumerable<TunableParameter> ChangedTunableParameters
        {
            get
            {
                // The query is deferred, so IsDifferent is re-evaluated on every enumeration and
                // each read reflects current values. It fails if Initialise has not set
                // _tunableParameters.
                var changedParameters =
                    from parameter in _tunableParameters.Cast<TunableParameter>()
                    where parameter.IsDifferent
                    select parameter;

                return changedParameters;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has changed tunable parameters.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has changed tunable parameters; otherwise, <c>false</c>.
        /// </value>
        public bool HasChangedTunableParameters
        {
            // Any() stops at the first changed parameter instead of walking the whole list.
            get { return this.ChangedTunableParameters.Any(); }
        }

        /// <summary>
        /// Gets the revert command.
        /// </summary>
        /// <value>
        /// The revert command.
        /// </value>
        public ICommand RevertCommand
        {
            get
            {
                // Created lazily on first access, then the same instance is reused.
                return this._revertCommand ?? (this._revertCommand = new DelegateCommand(this.RevertParameterValues));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user pressed the revert command.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has reverted; otherwise, <c>false</c>.
        /// </value>
        public bool HasReverted
        {
            get
            {
                return this._hasReverted;
            }

            internal set
            {
                // Notification is raised only on an actual change, so assigning the same value
                // twice fires no event.
                if (this._hasReverted != value)
                {
                    this._hasReverted = value;
                    this.RaisePropertyChanged(() => this.HasReverted);
                }
            }
        }

        /// <summary>
        /// Sets the changed tunable parameters "ModifiedByUser" flag to true.
        /// Also counts and logs how many tunable parameters have been modified by the user.
        /// </summary>
        internal void SetChangedTunableParametersModifiedFlag()
        {
            // Each access to ChangedTunableParameters runs the filter again. The loop and the
            // count below are two separate enumerations.
            foreach (var tunableParameter in ChangedTunableParameters)
            {
                tunableParameter.ModifiedByUser = true;
            }

            // The count re-runs the filter, so it reflects IsDifferent as it stands after the
            // flags were set.
            var changedParameterCount = ChangedTunableParameters.Count();
            Logger.Debug("Found {0} amended tunable parameters", changedParameterCount);
        }

        /// <summary>
        /// Initialises this view model.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal void Initialise(MainViewModel mainViewModel)
        {
            // This is not a snapshot. The live ViewParameters sequence is filtered again each time
            // the result is enumerated.
            this._tunableParameters = mainViewModel.ViewParameters
                .Where(p => p is TunableParameter)
                .Cast<TunableParameter>();
        }

        /// <summary>
        /// Resets the changed tunable parameters to their original value.
        /// </summary>
        private void RevertParameterValues()
        {
            Logger.Debug("Reverting changed tunable parameters to their original values");
            // Only parameters whose value differs are restored. Unchanged ones are not touched.
            foreach (var tunableParameter in this.ChangedTunableParameters)
            {
                tunableParameter.RestoreOriginalTunableValue();
            }

            // Set after every revert, even when no parameter had changed.
            this.HasReverted = true;
        }
    }
}
