/*
 * Shared base for the safety option's menu commands. It resolves the option from the command
 * context parameter, either an option or a slot's device, keeps it only if it is a safety option,
 * and reaches its SafetyManager through it. Default availability needs such an option, and default
 * enablement also needs it identified, online and at the minimum version. Dialogs go through
 * ShowDialog, which may first ask a continue question, titles the window with the connection
 * address and reports null on decline or error.
 */
using System;
using System.Linq;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;
using FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations;
using NLog;

// ReSharper disable once RedundantNameQualifier

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    public abstract class SafetyCommand : DeviceControlCommand
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        #region Constructors

        protected SafetyCommand(string text, string name, Type ownerType, string tooltip)
            : base(text, name, ownerType, tooltip)
        {
            // The icon comes from the last dotted segment of name:
            // "Options.SafetyViews.LoginCommand" gives /Images/LoginCommand.png.
            var subCommandName = name.Split('.').Last();
            var imageRelativeUri = $"/Images/{subCommandName}.png";
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri(imageRelativeUri);
        }

        #endregion

        #region Internal Methods

        internal SafetyManager GetSafetyManager(CommandContext commandContext)
        {
            var safetyOption = GetSafetyOption(commandContext);
            return safetyOption?.SafetyManager();
        }

        #endregion

        #region Protected Methods

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return GetSafetyOption(commandContext) != null;
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            var safetyManager = GetSafetyManager(commandContext);
            if (safetyManager == null)
            {
                return false;
            }

            // An unknown (null) identified state counts as not identified.
            if (!safetyManager.IsIdentified.GetValueOrDefault() || !safetyManager.IsOnline)
            {
                return false;
            }

            return safetyManager.MinimumVersionIsSatisfied;
        }

        protected bool? ShowDialog(DialogViewModel viewModel)
        {
            return ShowDialog(viewModel, Text);
        }

        protected bool? ShowDialog(DialogViewModel viewModel, string baseTitle)
        {
            // viewModel.SafetyManager is dereferenced here, so every view model passed in needs a
            // manager.
            var title = GetDialogTitle(viewModel.SafetyManager.ParentDrive, baseTitle);
            if (viewModel.HasContinueQuestion)
            {
                var continueViewModel = new ContinueDialogViewModel(viewModel);
                var result = ShowDialogView(continueViewModel, title);
                // Both false and null from the continue prompt abort, and null is returned, so
                // callers cannot tell a decline from an error.
                if (result != true)
                {
                    return null;
                }
            }

            return ShowDialogView(viewModel, title);
        }

        protected void ShowWarningMessage(string message)
        {
            Logger.Warn("SAFETY_COMMAND: SafetyCommand WarningMessage - " + message);
            // The box is owned by the main window and titled with the command Text.
            System.Windows.MessageBox.Show(System.Windows.Application.Current.MainWindow, message, Text, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// A fresh DialogView is made for each call, carrying the command's icon.
        /// </summary>
        private bool? ShowDialogView(DialogViewModel viewModel, string title)
        {
            // Using this mechanism instead of MainWindow or PopupLayer or Behaviours.
            var window = new DialogView();
            try
            {
                window.Title = title;
                window.Icon = new System.Windows.Media.Imaging.BitmapImage(ImageUri);
                window.Initialise(viewModel);
                return window.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any failure while setting up or showing the window is logged and shown in a box
                // owned by that window; the window is then closed and null returned.
                Logger.Warn(ex, "Dialog exception");
                System.Windows.MessageBox.Show(window, ex.Message, Text, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                window.Close();
                return null;
            }
        }

        private string GetDialogTitle(IDrive parentDrive, string baseTitle)
        {
            // Each missing link (drive, settings, address or display string) falls back to the
            // plain base title.
            if (parentDrive == null || parentDrive.ConnectionSettings == null)
            {
                return baseTitle;
            }

            var commsAddress = parentDrive.ConnectionSettings.Address;
            if (commsAddress == null || string.IsNullOrEmpty(commsAddress.DisplayStringNoSlot))
            {
                return baseTitle;
            }

            // The format string receives the base title as argument 0 and the address text as
            // argument 1.
            return string.Format(SR.DialogWindowTitleFormat, baseTitle, commsAddress.DisplayStringNoSlot);
        }

        /// <summary>
        /// Get the safety option.
        /// </summary>
        /// <param name="commandContext">The command context providing the safety option.</param>
        /// <returns>The safety option, or null if it could not be found.</returns>
        protected IOption GetSafetyOption(CommandContext commandContext)
        {
            // A direct option parameter wins; a slot is used only when the parameter is not an
            // option.
            var option = commandContext.Parameter as IOption;
            if (option == null)
            {
                var slot = commandContext.Parameter as ISlot;
                if (slot != null)
                {
                    option = slot.Device as IOption;
                }
            }

            if (option == null)
            {
                return null;
            }

            // Non-safety options are treated as absent, so every check built on this sees null.
            return !option.IsSafetyOption() ? null : option;
        }

        #endregion
    }
}
