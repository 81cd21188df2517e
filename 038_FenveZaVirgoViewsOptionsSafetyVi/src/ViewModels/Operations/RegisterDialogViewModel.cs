/*
 * Dialog view model for registering a new login through LoginCreator and then logging in. Login
 * validates the creator, writes the login settings through SafetyManager, saves them, and sends
 * the login with ProjectOnlyLogin. Success closes the dialog, and a failed login leaves it open
 * with a warning.
 */
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Virgo.Views.Options.SafetyViews.Operations;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;
using System;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;

public class RegisterDialogViewModel : DialogViewModel
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly LoginCreatorViewModel _loginCreator;
    public bool ProjectOnlyLogin { get; set; }

    internal RegisterDialogViewModel(SafetyManager safetyManager) : base(safetyManager)
    {
        // Environment.UserName is the current operating system account name, used as the default
        // login name.
        _loginCreator = new LoginCreatorViewModel(Environment.UserName);

        LoginCommand = new DelegateCommand(Login, CanLogin);

        Subtitle = SR.RegisterSubtitle;
    }

    public LoginCreatorViewModel LoginCreator => _loginCreator;

    public DelegateCommand LoginCommand { get; private set; }

    private bool CanLogin()
    {
        if (!CanProceed())
        {
            return false;
        }

        if (LoginCreator == null)
        {
            return false;
        }

        return LoginCreator.CanSubmit();
    }

    private void Login()
    {
        // Both early returns here leave the dialog open without setting a warning.
        if (!LoginCreator.Validate())
        {
            return;
        }

        if (!SafetyManager.UpdateLoginSettings(LoginCreator))
        {
            return;
        }
        // Successful, so save settings
        SafetyManager.LoginSettingsManager.Save();
        // A failed login leaves the dialog open with a warning, not marked successful.
        HasCompletedSuccessfully = SafetyManager.Login(ProjectOnlyLogin) == CommandMessages.CommandMessageResult.Success;
        if (!HasCompletedSuccessfully)
        {
            // One fixed message is used for every failed result, unlike the per-result mapping in
            // the login dialog.
            WarningMessage = SR.LoginWarning_CannotContinueBecauseLoginInvalid;
            return;
        }

        CloseDialog();
    }
}
