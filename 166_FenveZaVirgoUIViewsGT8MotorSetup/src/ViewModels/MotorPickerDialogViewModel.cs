/*
 * View model for the motor picker dialog. It wraps its own MotorDatabaseHostViewModel, passes its
 * selected motor and motor type through, and shares the main view model's motor type manager. Once
 * Initialise has subscribed to the host, host selection changes are re-raised as SelectedMotor and
 * IsValid notifications. The remove command deletes the selected motor from the host only when a
 * motor is selected and it is not read-only.
 */
using System;
using System.Windows.Input;
using System.ComponentModel;

using NLog;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels
{
    public class MotorPickerDialogViewModel : ViewModelBase
    {
        #region fields

        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly MotorSetupViewModel _mainViewModel;
        private readonly MotorDatabaseHostViewModel _motorDatabaseHost;
        
        private ICommand _removeMotorCommand;
        
        #endregion

        #region constructor

        public MotorPickerDialogViewModel(MotorSetupViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
            // Each dialog view model creates its own database host, so selection state is not
            // shared between dialog instances.
            _motorDatabaseHost = new MotorDatabaseHostViewModel();            
        }
        #endregion

        #region properties

        public MotorDatabaseHostViewModel MotorDatabaseHost
        {
            get
            {
                return _motorDatabaseHost;
            }
        }
        public MotorTypeManagerViewModel MotorTypeManager
        {
            get { return _mainViewModel.MotorTypeManager; }
        }
        /// <summary>
        /// Derived from the selection and true as soon as any motor is selected. It is re-raised
        /// alongside SelectedMotor in OnMotorDatabaseHostPropertyChanged.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return SelectedMotor != null;
            }
        }
        public IMotor SelectedMotor
        {
            get { return _motorDatabaseHost.SelectedMotor; }
            // Writes the selection into the host and raises SelectedMotor here, but IsValid is
            // only re-raised when the host itself reports the change.
            set 
            { 
                _motorDatabaseHost.SelectedMotor = value;
                this.RaisePropertyChanged(() => SelectedMotor);
            }
        }

        public MotorType SelectedMotorType
        {
            get
            {
                return _motorDatabaseHost.VMMotorType;
            }
        }

        public ICommand RemoveMotorCommand
        {
            get
            {
                // Created lazily on first access and then cached, so every binding shares the same
                // command instance.
                return _removeMotorCommand ??
                    (_removeMotorCommand = new DelegateCommand(RemoveCustomMotor, CanRemoveCustomMotor));
            }
        }
        #endregion

        private void RemoveCustomMotor()
        {
            MotorDatabaseHost.RemoveCustomMotor(SelectedMotor);
        }
        #region methods

        /// <summary>
        /// Must be called before host selection changes reach the view. Each further call adds
        /// another subscription, so every notification would then be raised once per call.
        /// </summary>
        public void Initialise()
        {
            _motorDatabaseHost.PropertyChanged += OnMotorDatabaseHostPropertyChanged;            
        }
        #endregion        

        private bool CanRemoveCustomMotor()
        {
            // Disallows removal when nothing is selected or the selected motor is marked
            // read-only.
            return SelectedMotor != null && !SelectedMotor.IsReadOnly;
        }

        private void OnMotorDatabaseHostPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("SelectedMotor"))
            {
                this.RaisePropertyChanged(() => this.SelectedMotor);
                this.RaisePropertyChanged(() => this.IsValid);
            }
        }
    }    
}
