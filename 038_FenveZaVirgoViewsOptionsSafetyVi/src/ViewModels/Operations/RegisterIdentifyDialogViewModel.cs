/*
 * Combined register-and-identify dialog. ShowIdentity validates LoginCreator and writes the login
 * settings before running the base show step. The settings are saved only after verification
 * succeeds. Closing without success calls Delete on the login settings for
 * SafetyManager.SafetyComponent.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;
using System;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;

public class RegisterIdentifyDialogViewModel : IdentifyDialogViewModel
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly LoginCreatorViewModel _loginCreator;

    internal RegisterIdentifyDialogViewModel(SafetyManager safetyManager) : base(safetyManager)
    {
        _loginCreator = new LoginCreatorViewModel(Environment.UserName);

        Subtitle = SR.RegisterIdentifySubtitle;
    }

    public LoginCreatorViewModel LoginCreator => _loginCreator;

    protected override bool CanShowIdentity()
    {
        if (LoginCreator == null)
        {
            return false;
        }

        if (HasCommsFailure)
        {
            return false;
        }

        // Same rule as the login variant: before validation it requires a submittable creator, and
        // afterwards a warning must be present.
        return !HasValidatedLogin && LoginCreator.CanSubmit() || WarningMessage != null;
    }

    protected override void ShowIdentity()
    {
        // A valid creator keeps HasValidatedLogin true even if the settings update below fails and
        // nothing is shown.
        HasValidatedLogin = LoginCreator.Validate();
        if (!HasValidatedLogin)
        {
            return;
        }

        if (!SafetyManager.UpdateLoginSettings(LoginCreator))
        {
            return;
        }

        WarningMessage = null;
        base.ShowIdentity();
    }

    protected override void VerifyIdentity()
    {
        // The base call may already close the dialog on success. CloseDialog then sees success and
        // skips the delete, and the save happens afterwards.
        base.VerifyIdentity();

        if (HasCompletedSuccessfully)
        {
            SafetyManager.LoginSettingsManager.Save();
        }
    }

    protected override void CloseDialog()
    {
        // Removes the unsaved login written by UpdateLoginSettings whenever the dialog closes
        // without a successful verify.
        if (!HasCompletedSuccessfully)
        {
            // Delete the user login
            SafetyManager.LoginSettingsManager.Delete(SafetyManager.SafetyComponent);
        }

        base.CloseDialog();
    }
}
