using System;
using System.Collections.Generic;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.ActivityShell.Contracts;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase;
using NLog;
using System.IO;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels
{
    /// <summary>
    /// The MotorDatabaseHostViewModel  that allows the a motor to be picked from the database. 
    /// </summary>
    public class MotorDatabaseHostViewModel : ViewModelBase
    {
        #region Attributes
        
        /// <summary>
        /// The same subfolder name is joined to both the installed data path and the per-user data
        /// path.
        /// </summary>
        private const string MotorDatabaseSubDirectory = "MotorDatabase";
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger(); 
        private MotorType _vmMotorType;
        /// <summary>
        /// One Motors instance lives as long as this view model, and every read and write goes
        /// through it.
        /// </summary>
        private readonly IMotors _motors = new Motors();
        private IMotor _selectedMotor;
        
        #endregion Attributes
        
        #region Events
        
        /// <summary>
        /// Event raised when the motor type changes.
        /// </summary>
        public event EventHandler MotorTypeChanged;
        
        #endregion Events 

        /// <summary>
        /// Gets or sets the motor type.
        /// </summary>
        public MotorType VMMotorType
        {
            get
            {
                return _vmMotorType;
            }

            set
            {
                // The event and the change notification are raised only when the value actually
                // changes.
                if (_vmMotorType != value)
                {
                    _vmMotorType = value;
                    // MotorTypeChanged is raised before the PropertyChanged notification.
                    if (MotorTypeChanged != null)
                    {
                        MotorTypeChanged(this, EventArgs.Empty);
                    }

                    RaisePropertyChanged(() => VMMotorType);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected motor
        /// </summary>
        public IMotor SelectedMotor
        {
            get
            {
                return _selectedMotor;
            }

            set
            {
                _selectedMotor = value;
                RaisePropertyChanged(() => SelectedMotor);
            }
        }
        
        /// <summary>
        /// Gets the motor list
        /// </summary>
        public IEnumerable<IMotor> MotorList
        {
            get { return _motors.MotorList; }
        }
        
        /// <summary>
        /// Gets all the motors
        /// </summary>
        public IMotors Motors
        {
            get { return _motors; }
        }

        /// <summary>
        /// Calls the Read method in the IMotors interface and 
        /// populates the motor list used to populate the UI.
        /// </summary>
        /// <param name="mode">The drive mode</param>
        /// <param name="driveKcGain">The drive Kc Gain</param>
        public void ReadMotors(IEnum mode, decimal driveKcGain)
        {
            string normalMotorDbpath = Path.Combine(SystemInfo.DataFilesPath, MotorDatabaseSubDirectory);
            string userMotorDbPath = Path.Combine(SystemInfo.UserAppDataFilesPath, MotorDatabaseSubDirectory);

            // A failed read is only traced. The motor list keeps whatever the Motors instance
            // holds after the failure.
            try
            {
                this._motors.Read(normalMotorDbpath, userMotorDbPath, this.VMMotorType, driveKcGain);
            }
            catch (Exception err)
            {
                Logger.Trace(err.Message);
            }
        }

        /// <summary>
        /// Add a custom motor to the database and save 
        /// </summary>
        /// <param name="motor">The custom motor</param>
        public void AddCustomMotor(IMotor motor)
        {
            // Every add is saved to the user database at once, so the in-memory list and the file
            // stay in step unless the write fails.
            _motors.AddMotor(motor);
            this.WriteCustomMotors();
        }

        /// <summary>
        /// Remove the custom motor and save the change.
        /// </summary>
        /// <param name="motor">The motor to remove</param>
        public void RemoveCustomMotor(IMotor motor)
        {
            // Every removal is saved at once, in the same way as an add.
            _motors.RemoveMotor(motor);
            this.WriteCustomMotors();
        }

        /// <summary>
        /// Writes only to the per-user path; the installed motor database is never written from
        /// here.
        /// </summary>
        private void WriteCustomMotors()
        {
            string userMotorDbPath = Path.Combine(SystemInfo.UserAppDataFilesPath, MotorDatabaseSubDirectory);

            // A write failure is traced and shown to the user. The change stays in memory even if
            // it was not saved.
            try
            {
                _motors.Write(userMotorDbPath);
            }
            catch (Exception err)
            {
                Logger.Trace(err.Message);
                MessageDialog.Error(err.Message, Strings.SR.MotorConfiguration);
            }
        }
       
        /// <summary>
        /// Called when the drive mode changes 
        /// </summary>
        /// <param name="newMode">The new drive mode</param>
        /// <param name="driveKcGain">The drive Kc Gain</param>
        public void OnModeChange(IEnum newMode, decimal driveKcGain)
        {
            // Saves custom motors before re-reading, so that edits made under the old mode are not
            // lost when the list is reloaded for the new mode.
            this.WriteCustomMotors();
            this.ReadMotors(newMode, driveKcGain);
        }
    }
}
