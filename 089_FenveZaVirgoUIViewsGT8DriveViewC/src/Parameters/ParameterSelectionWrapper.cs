using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Common.DriveControls.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters
{
    /// <summary>
    /// Keeps a <see cref="ParameterSelection"/> and a pointer parameter in step.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ParameterSelectionWrapper : ViewModelBase
    {
        private IDevice _drive;
        private ParameterSelection _parameterSelection;
        private bool _isTargetSelected;
        private IParameter _targetParameter;
        private bool _isTargetParameterValid;

        /// <summary>
        /// Occurs when whether a target is selected changes.
        /// </summary>
        public event EventHandler IsTargetSelectedChanged;

        /// <summary>
        /// Occurs when the target parameter changes.
        /// </summary>
        public event EventHandler TargetParameterChanged;

        /// <summary>
        /// Gets the pointer parameter.
        /// </summary>
        public IToolParameter PointerParameter { get; private set; }

        /// <summary>
        /// Gets the favorite parameters.
        /// </summary>
        public ObservableCollection<IParameter> FavoriteParameters { get; private set; }

        /// <summary>
        /// Gets or sets the selection; setting it writes the pointer parameter.
        /// </summary>
        public ParameterSelection ParameterSelection
        {
            get { return _parameterSelection; }
            set
            {
                if (!AreEqual(_parameterSelection, value))
                {
                    _parameterSelection = value;
                    PointerParameter.Value = value == null
                        ? PValue.CreateUnknownPValue()
                        : ParameterNumber.CreatePValue(value.ParameterNumber.Menu, value.ParameterNumber.Parameter, 3);
                    RaisePropertyChanged(() => ParameterSelection);
                }
            }
        }

        /// <summary>
        /// Gets the parameter the pointer selects.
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
                    TargetParameterChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets whether the pointer selects a parameter (not 0.000).
        /// </summary>
        public bool IsTargetSelected
        {
            get { return _isTargetSelected; }
            private set
            {
                if (_isTargetSelected != value)
                {
                    _isTargetSelected = value;
                    IsTargetSelectedChanged?.Invoke(this, EventArgs.Empty);
                    RaisePropertyChanged(() => IsTargetSelected);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the selected target is valid (the logic function view (101) checks all
        /// its selections before committing).
        /// </summary>
        public bool IsTargetParameterValid
        {
            get { return _isTargetParameterValid; }
            set
            {
                if (_isTargetParameterValid != value)
                {
                    _isTargetParameterValid = value;
                    RaisePropertyChanged(() => IsTargetParameterValid);
                }
            }
        }

        public void Initialise(IDevice drive, IToolParameter pointerParameter, ObservableCollection<IParameter> favoriteParameters = null)
        {
            FavoriteParameters = favoriteParameters;
            if (drive != null && pointerParameter != null)
            {
                _drive = drive;
                PointerParameter = pointerParameter;
                PointerParameter.PropertyChanged += OnPointerParameterPropertyChanged;
                SyncParameterSelection();
                RaiseAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Points the pointer parameter at the drive parameter of the given name; an unknown name
        /// leaves the pointer unchanged.
        /// </summary>
        public void SelectTargetParameter(string parameterName)
        {
            IParameter target = (_drive as IDeviceParameterAccessor)?.Parameter(parameterName);
            if (target != null)
            {
                PointerParameter.Value = ParameterNumber.CreatePValue(target.MenuNumber, target.Number, 3);
            }
        }

        private void OnPointerParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                SyncParameterSelection();
            }
        }

        private void SyncParameterSelection()
        {
            ParameterNumber pointer = ParameterNumber.FromPValue(PointerParameter.Value);
            IsTargetSelected = pointer.Menu != 0 || pointer.Parameter != 0;
            TargetParameter = IsTargetSelected ? _drive.Parameter(pointer.Menu, pointer.Parameter) : null;
            _parameterSelection = new ParameterSelection(new ParameterNumber(pointer.Menu, pointer.Parameter), _drive);
            RaisePropertyChanged(() => ParameterSelection);
        }

        private static bool AreEqual(ParameterSelection a, ParameterSelection b)
        {
            if (a == null || b == null)
            {
                return ReferenceEquals(a, b);
            }

            return a.ParameterNumber.Menu == b.ParameterNumber.Menu && a.ParameterNumber.Parameter == b.ParameterNumber.Parameter;
        }
    }
}
