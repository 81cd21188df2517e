#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;

using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

#endregion Using Directives

namespace FenveZa.Setup.Controls.Parameters
{
    /// <summary>
    /// A wrapper to handle the synchronisation of a <see cref="ParameterSelection"/> and a pointer parameter.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ParameterSelectionWrapper : ViewModelBase
    {
        private IDevice _drive;
        private ParameterSelection _parameterSelection;
        private bool _isTargetParameterValid;
        private bool _isTargetSelected;
        private IParameter _targetParameter;
        /// <summary>
        /// Occurs when whether a target has been selected changes.
        /// </summary>
        public event EventHandler IsTargetSelectedChanged;

        /// <summary>
        /// Occurs when the target parameter changes.
        /// </summary>
        public event EventHandler TargetParameterChanged;

        /// <summary>
        /// Gets or sets the pointer parameter.
        /// </summary>
        public IParameter PointerParameter { get; set; }

        /// <summary>
        /// Gets or sets the selection.
        /// </summary>
        public ParameterSelection ParameterSelection
        {
            get { return _parameterSelection; }
            set
            {
                // Skipping equal selections stops the loop where writing the pointer value fires a
                // value change that rebuilds an equal selection and sets it back here.
                if (!AreParameterSelectionsEqual(_parameterSelection, value))
                {
                    _parameterSelection = value;
                    // The pointer parameter is written before the change is raised, so handlers
                    // see the drive-side value already updated.
                    SyncPointerParameter();
                    RaisePropertyChanged(() => this.ParameterSelection);
                }
            }
        }

        /// <summary>
        /// Gets the selected target parameter.
        /// </summary>
        public IParameter TargetParameter
        {
            get { return _targetParameter; }
            private set
            {
                if (!ReferenceEquals(_targetParameter, value))
                {
                    _targetParameter = value;
                    RaisePropertyChanged(() => TargetParameter);
                    if (TargetParameterChanged != null)
                    {
                        TargetParameterChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether a target parameter is selected.
        /// </summary>
        public bool IsTargetSelected
        {
            get => _isTargetSelected;
            private set
            {
                if (_isTargetSelected != value)
                {
                    _isTargetSelected = value;
                    if (IsTargetSelectedChanged != null)
                    {
                        IsTargetSelectedChanged(this, new EventArgs());
                    }
                    RaisePropertyChanged(() => this.IsTargetSelected);
                }
            }
        }

        public bool IsTargetParameterValid
        {
            get => _isTargetParameterValid;
            set
            {
                if (_isTargetParameterValid != value)
                {
                    _isTargetParameterValid = value;
                    RaisePropertyChanged(() => this.IsTargetParameterValid);
                }
            }
        }

        /// <summary>
        /// Gets the favorite parameters.
        /// </summary>
        public ObservableCollection<IParameter> FavoriteParameters { get; private set; }

        /// <summary>
        /// Initialises with the specified drive and pointer parameter.
        /// </summary>
        /// <param name="drive">The drive.</param>
        /// <param name="pointerParameter">The pointer parameter.</param>
        public void Initialise(IDevice drive, IParameter pointerParameter)
        {
            // With a null drive or pointer nothing is set up, and later calls that use _drive or
            // PointerParameter will throw.
            if (drive != null && pointerParameter != null)
            {
                _drive = drive;
                this.PointerParameter = pointerParameter;
                this.PointerParameter.PropertyChanged += OnPointerParameter_ParameterValueChanged;
                // Monitoring is registered against this instance and is released by
                // StopMonitoring, which must be called to detach from the pointer.
                this.PointerParameter.SetMonitoring(this, true);

                _drive.RequestValuesComplete += OnDrive_RequestValuesComplete;

                // Call PointerParameter_ParameterValueChanged here as it will not have been called if the parameter value didn't change.
                OnPointerParameter_ParameterValueChanged(this, new PropertyChangedEventArgs("PointerParameter"));

                // Call Drive_RequestValuesComplete here as it will not have been called if the parameter value didn't change.
                OnDrive_RequestValuesComplete();

                this.RaiseAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Initialises with the specified drive and pointer parameter.
        /// </summary>
        /// <param name="drive">The drive.</param>
        /// <param name="pointerParameter">The pointer parameter.</param>
        /// <param name="favoriteParameters">The favorite parameters.</param>
        public void Initialise(IDevice drive, IParameter pointerParameter, ObservableCollection<IParameter> favoriteParameters)
        {
            // The favourites are stored first so they are already set when Initialise raises all
            // properties changed.
            FavoriteParameters = favoriteParameters;
            Initialise(drive, pointerParameter);
        }

        /// <summary>
        /// Stops monitoring the pointer parameter.
        /// </summary>
        public void StopMonitoring()
        {
            if (this.PointerParameter != null)
            {
                this.PointerParameter.SetMonitoring(this, false);
                this.PointerParameter.PropertyChanged -= OnPointerParameter_ParameterValueChanged;
            }
        }

        public void SelectTargetParameter(int menu, int parameter)
        {
            // Throws if Initialise has not yet stored a drive. A null result, meaning no such
            // parameter on the drive, leaves the pointer unchanged.
            IParameter drivestTargetParameter = _drive.Parameter(menu, parameter);
            if (drivestTargetParameter != null)
            {
                // The pointer's own precision is used here, whereas SyncPointerParameter always
                // encodes with precision 3.
                PValue pValue = ParameterNumber.CreatePValue(drivestTargetParameter.MenuNumber, drivestTargetParameter.ParamNumber, PointerParameter.Precision);
                PointerParameter.Value = new PValue(pValue, PointerParameter.Precision);
            }
        }

        /// <summary>
        /// Called when all parameters in the drive have been requested.
        /// </summary>
        private void OnDrive_RequestValuesComplete()
        {
            // The handler unsubscribes itself, so the selection is rebuilt from the first
            // completed request only. Later changes arrive through the pointer's Value
            // notifications.
            _drive.RequestValuesComplete -= OnDrive_RequestValuesComplete;
            SyncParameterSelection();
            this.RaiseAllPropertiesChanged();
        }

        private void OnPointerParameter_ParameterValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes rebuild the selection. Other property notifications from the
            // pointer are ignored.
            if (e.PropertyName == "Value")
            {
                SyncParameterSelection();
            }
        }

        /// <summary>
        /// Syncs the parameter selection with the pointer parameter.
        /// </summary>
        private void SyncParameterSelection()
        {
            ParameterNumber pointerParameter = ParameterNumber.FromPValue(PointerParameter.Value);
            ParameterSelection parameterSelection = new ParameterSelection(new ParameterNumber(pointerParameter.Menu, pointerParameter.Parameter), _drive);
            // A menu and parameter of 0 and 0 means no target, so TargetParameter is cleared
            // rather than looked up.
            IsTargetSelected = pointerParameter.Menu != 0 || pointerParameter.Parameter != 0;
            if (IsTargetSelected)
            {
                // This lookup may still return null when the drive has no parameter at that
                // number, so IsTargetSelected can be true with a null TargetParameter.
                TargetParameter = _drive.Parameter(pointerParameter.Menu, pointerParameter.Parameter);
            }
            else
            {
                TargetParameter = null;
            }
            // Assigned last so that IsTargetSelected and TargetParameter are already current when
            // the selection setter writes back to the pointer.
            this.ParameterSelection = parameterSelection;

        }

        /// <summary>
        /// Syncs the pointer parameter with the parameter selection.
        /// </summary>
        private void SyncPointerParameter()
        {
            PointerParameter.Value = ParameterSelection == null ? PValue.CreateUnknownPValue() : ParameterNumber.CreatePValue(this.ParameterSelection.ParameterNumber.Menu, this.ParameterSelection.ParameterNumber.Parameter, 3);
        }

        /// <summary>
        /// Checks whether two parameter selections are equal.
        /// </summary>
        /// <param name="first">The first parameter selection.</param>
        /// <param name="second">The second parameter selection.</param>
        /// <returns>
        ///   <c>true</c> if the selections are equal, <c>false</c> if they are not.
        /// </returns>
        private static bool AreParameterSelectionsEqual(ParameterSelection first, ParameterSelection second)
        {
            // Two nulls count as equal and one null does not. Otherwise both the parameter number
            // and the view data must match.
            if (first == null && second == null)
            {
                return true;
            }

            if (first != null && second != null)
            {
                return first.ParameterNumber.Equals(second.ParameterNumber) && first.ViewData.Equals(second.ViewData);
            }

            return false;
        }
    }
}
