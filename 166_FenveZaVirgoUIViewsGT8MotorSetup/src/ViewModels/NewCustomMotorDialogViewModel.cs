namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels
{
    using System;
    using System.ComponentModel;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

    /// <summary>
    /// New Custom Motor Dialog ViewModel
    /// </summary>
    public class NewCustomMotorDialogViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// _mainViewModel  Object
        /// </summary>
        private readonly MotorSetupViewModel _mainViewModel;

        /// <summary>
        /// Model Name
        /// </summary>
        private string _modelName;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NewCustomMotorDialogViewModel class.
        /// </summary>
        /// <param name="mainViewModel">MotorSetupViewModel Object</param>
        /// <param name="defaultModelName">Default Model Name</param>
        public NewCustomMotorDialogViewModel(MotorSetupViewModel mainViewModel, string defaultModelName)
        {
            _mainViewModel = mainViewModel;

            // Assigning through the property raises the change notices for ModelName and IsValid.
            // A null or empty default therefore starts the dialog invalid.
            this.ModelName = defaultModelName;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the motor type manager.
        /// </summary>
        /// <value>The motor type manager.</value>
        public MotorTypeManagerViewModel MotorTypeManager
        {
            get
            {
                return _mainViewModel.MotorTypeManager;
            }
        }

        /// <summary>
        /// Gets or sets the name of the model.
        /// </summary>
        /// <value>The name of the model.</value>
        public string ModelName
        {
            get
            {
                return _modelName;
            }

            set
            {
                _modelName = value;
                this.RaisePropertyChanged(() => this.ModelName);

                // IsValid is computed from the name, so bindings to it are told to refresh
                // whenever the name changes.
                this.RaisePropertyChanged(() => this.IsValid);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return this.IsValidModelName();
            }
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        public string Error
        {
            // The object has no object-level error. Only the ModelName column reports one, through
            // the indexer.
            get { return String.Empty; }
        }

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified column name.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>The string error message Default value is null</returns>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                // The column name must match the property name exactly. Any other column returns
                // null, which WPF treats as having no error.
                if (columnName == "ModelName")
                {
                    if (!this.IsValidModelName())
                    {
                        result = SR.ErrorFileNameBlank;
                    }
                }

                return result;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Determines whether the model name of valid.
        /// </summary>
        /// <returns>True if the model name is not empty</returns>
        private bool IsValidModelName()
        {
            // Only null and the empty string count as blank. A name made only of whitespace passes
            // as valid.
            return !String.IsNullOrEmpty(_modelName);
        }

        #endregion
    }
}
