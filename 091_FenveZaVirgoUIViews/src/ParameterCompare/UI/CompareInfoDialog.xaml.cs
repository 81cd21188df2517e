/*
 * Shows an information window with an OK button and a do-not-show-again check box, and writes that
 * choice into user settings when the window closes. The window is its own data context, so the
 * XAML binds straight to OkCommand and DoNotShowAgain. MEF injects the settings store before the
 * XAML loads.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.Ribbon;
using FenveZa.ActivityShell.Application.Settings;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.UI
{
    /// <summary>
    /// Interaction logic for CompareInfoDialog.xaml
    /// </summary>
    public partial class CompareInfoDialog : RibbonWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Settings key under which SaveUserOptions stores the check box state.
        /// </summary>
        public const string DoNotShowAgainUserKey = "app.views.compare.onlineinfo.donotshowagain";

        [Import("UserSettings")]
        private ISettings _userSettings;

        private ICommand _okCommand;
        private bool _donotshowagain;
        private bool _uploadToProject;

        #region Commands

        public ICommand OkCommand
        {
            get
            {
                // Created on first access and then reused. OK is always enabled because the
                // can-execute check returns true.
                return _okCommand ?? (_okCommand = new DelegateCommand(DoOkAction, DoCanOkAction));
            }
        }

        private bool DoCanOkAction()
        {
            return true;
        }

        private void DoOkAction()
        {
            // Setting DialogResult needs the window to have been opened with ShowDialog, or WPF
            // throws.
            DialogResult = true;
            Close();
        }

        #endregion

        #region Internals

        internal CompareInfoDialog()
        {
            // Imports are satisfied first, so _userSettings is set before bindings or closing can
            // reach it.
            IoC.SatisfyImports(this);
            InitializeComponent();
            DataContext = this;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Runs however the window closes, through OK or not, so the check box state is saved
            // either way.
            SaveUserOptions();
        }

        private void SaveUserOptions()
        {
            // An existing setting is updated in place. Otherwise a new one is registered with
            // false as its default.
            var setting = _userSettings.GetSetting(DoNotShowAgainUserKey);

            if (setting != null)
            {
                setting.Value = DoNotShowAgain;
            }
            else
            {
                _userSettings.RegisterSetting(
                    new SettingValue(DoNotShowAgainUserKey, DoNotShowAgain, def: false));
            }
        }

        public bool DoNotShowAgain
        {
            get => _donotshowagain;
            set
            {
                // PropertyChanged is raised only when the value actually changes.
                if (_donotshowagain != value)
                {
                    _donotshowagain = value;
                    RaisePropertyChanged("DoNotShowAgain");
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Helper Methods

        private void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #endregion
    }
}
