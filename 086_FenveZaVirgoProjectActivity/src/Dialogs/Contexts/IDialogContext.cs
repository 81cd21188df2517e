/*
 * Dialog state with a read-only validity flag, property-change notification, and a separate event
 * typed with IsValidChangedEventArgs for validity.
 */
using System;
using System.ComponentModel;
using FenveZa.Virgo.ProjectActivity.Dialogs.Events;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Contexts
{
    public interface IDialogContext : INotifyPropertyChanged
    {
        #region Properties

        bool IsValid { get; }

        #endregion

        #region Events
         
        event EventHandler<IsValidChangedEventArgs> IsValidChanged;       
        #endregion

    }
}
