/*
 * Base view model for dialog contexts that tracks one validity flag. Derived classes set IsValid
 * through the protected setter, and each real change is logged, raised as a property change and
 * then raised through IsValidChanged with the new value.
 */
using System;
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;
using FenveZa.Virgo.ProjectActivity.Dialogs.Events;
using FenveZa.Common.Utils.MVVM.ViewModels;
namespace FenveZa.Virgo.Project.Dialogs.Contexts
{
    public abstract class DialogContext : ViewModelBase, IDialogContext
    {
        #region Fields

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private bool _isValid;

        #endregion

        #region Events

        public event EventHandler<IsValidChangedEventArgs> IsValidChanged;

        #endregion

        #region Properties
        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            protected set
            {
                // Assigning the current value again does nothing, so listeners hear only
                // transitions such as false to true, not repeated re-evaluations.
                if (_isValid != value)
                {
                    _isValid = value;
                    Logger.Debug("Changing IsValid to {0}", value);
                    RaisePropertyChanged(() => IsValid);
                    IsValidChanged?.Invoke(this, new IsValidChangedEventArgs(value));
                }
            }
        }

        #endregion

        #region Constructors

        protected DialogContext()
        {
        }

        #endregion
    }
}
