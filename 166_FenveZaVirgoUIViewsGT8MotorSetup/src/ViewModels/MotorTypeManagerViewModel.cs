namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;

    /// <summary>
    /// Motor Type Manager Class.
    /// </summary>
    public class MotorTypeManagerViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        ///  _mainViewModel Object
        /// </summary>
        private readonly MotorSetupViewModel _mainViewModel;

        /// <summary>
        /// Motoe Type Wrapper Collection
        /// </summary>
        private Collection<MotorTypeWrapper> _motorTypeWrappers;

        /// <summary>
        /// Selected Motor Type Wrapper Object
        /// </summary>
        private MotorTypeWrapper _selectedMotorTypeWrapper;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MotorTypeManagerViewModel class.
        /// </summary>
        /// <param name="mainViewModel">MotorSetupViewModel Object</param>
        public MotorTypeManagerViewModel(MotorSetupViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the motor type list.
        /// </summary>
        /// <value>List of motor types</value>
        public IEnumerable<MotorTypeWrapper> MotorTypeWrappers
        {
            get
            {
                return _motorTypeWrappers;
            }
        }

        /// <summary>
        /// Gets or sets the selected motor type wrapper.
        /// </summary>
        /// <value>The selected motor type.</value>
        public MotorTypeWrapper SelectedMotorTypeWrapper
        {
            get
            {
                return _selectedMotorTypeWrapper;
            }

            set
            {
                if (_selectedMotorTypeWrapper != value)
                {
                    _selectedMotorTypeWrapper = value;
                    // Setting the motor type on the database host before reading motors matters,
                    // because the read is filtered by that type. A null value throws here, so
                    // callers must only assign a wrapper that exists.
                    _mainViewModel.MotorPickerDialog.MotorDatabaseHost.VMMotorType = value.MotorType;

                    // Motors are reloaded for the current mode and the drive's full scale current.
                    // The current is converted with the invariant culture, so a decimal point is
                    // read the same way on every locale.
                    _mainViewModel.MotorPickerDialog.MotorDatabaseHost.ReadMotors(_mainViewModel.ViewDevice.Mode, Convert.ToDecimal(_mainViewModel.ViewDevice.Model.FullScaleCurrentKc, System.Globalization.CultureInfo.InvariantCulture));
                    // Parameter validity is rechecked once the new motor list is loaded, since the
                    // valid parameters depend on the motor type.
                    _mainViewModel.RefreshParameterValidity();

                    this.RaisePropertyChanged(() => this.SelectedMotorTypeWrapper);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether there is more than 1 motor type.
        /// </summary>
        public bool HasMoreThanOneMotorType
        {
            get
            {
                // This throws if it is read before Initialise, because the collection is only
                // created when the wrappers are populated.
                return _motorTypeWrappers.Count > 1;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initialise this instance.
        /// </summary>
        public void Initialise()
        {
            this.PopulateMotorTypeWrappers();
        }

        /// <summary>
        /// Called when mode has changed.
        /// </summary>
        /// <param name="newMode">The new mode.</param>
        public void OnModeChange(IEnum newMode)
        {
            this.PopulateMotorTypeWrappers();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Populates the motor type wrappers, depending on the current device and mode.
        /// </summary>
        private void PopulateMotorTypeWrappers()
        {
            // A new collection is built each time rather than cleared, and the view picks up the
            // replacement through the change notice below.
            _motorTypeWrappers = new Collection<MotorTypeWrapper>();

            // Elevator drives take priority over the mode, so elevator motor types are offered
            // even in regenerative mode.
            bool isRegen = (Mode)_mainViewModel.ViewDevice.Mode.Value == Mode.Regenerative;

            if (_mainViewModel.IsElevator())
            {
                _motorTypeWrappers.Add(new ElevatorMotorTypeWrapper());
                _motorTypeWrappers.Add(new ElevatorMotorNATypeWrapper());
            }
            else if (isRegen)
            {
                // We don't support servo for minilinear 
                if (!_mainViewModel.ViewDevice.Classifier.IsOneOf(Products.GTMinilinear)
                    && !_mainViewModel.ViewDevice.Classifier.IsOneOf(Products.GTMinilinearQuorumRail)
                    && !_mainViewModel.ViewDevice.Classifier.IsOneOf(Products.MDrive))
                {
                    // Servo and RPM-with-encoder types are only offered on products outside this
                    // list. The encoderless RPM type is offered on every regenerative drive.
                    _motorTypeWrappers.Add(new ServoMotorTypeWrapper());
                    _motorTypeWrappers.Add(new RpmMotorTypeWrapper());
                }

                _motorTypeWrappers.Add(new RpmNoEncMotorTypeWrapper());
            }
            else
            {
                _motorTypeWrappers.Add(new AsynchronousMotorTypeWrapper());
            }

            // Every branch adds at least one wrapper, so FirstOrDefault never yields null here.
            // Selecting the first type triggers the motor database reload through the setter.
            SelectedMotorTypeWrapper = _motorTypeWrappers.FirstOrDefault();

            this.RaisePropertyChanged(() => this.MotorTypeWrappers);
            // HasMoreThanOneMotorType is derived from the new collection, so its own change notice
            // is needed. For example, the non-regenerative branch gives a count of 1, which makes
            // this false.
            this.RaisePropertyChanged(() => this.HasMoreThanOneMotorType);
        }
        #endregion
    }
}
