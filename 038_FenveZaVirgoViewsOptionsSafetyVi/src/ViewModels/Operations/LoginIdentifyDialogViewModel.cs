/*
 * Combined login-and-identify dialog. If the project is already logged in, the constructor
 * immediately shows the identity. Otherwise the user fills in LoginInputter, and ShowIdentity
 * authenticates it locally before running the base show step. The HasValidatedLogin value set here
 * is what later enables verifying.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;

public class LoginIdentifyDialogViewModel : IdentifyDialogViewModel
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    private readonly LoginInputterViewModel _loginInputter;

    internal LoginIdentifyDialogViewModel(SafetyManager safetyManager) : base(safetyManager)
    {
        _loginInputter = new LoginInputterViewModel(safetyManager.LoginSettingsManager.Username);

        // Must be assigned before the command below runs, because ShowIdentity reads it to skip
        // local authentication.
        IsAlreadyLoggedIn = safetyManager.IsProjectLoggedIn;

        // If we're logged in, go straight to showing the identity
        if (IsAlreadyLoggedIn)
        {
            Subtitle = SR.IdentifySubtitle;
            ShowIdentityCommand.Execute(null);
        }
        else
        {
            // No login so login inputter will be shown
            Subtitle = SR.LoginIdentifySubtitle;
        }
    }

    public LoginInputterViewModel LoginInputter => _loginInputter;

    public bool IsAlreadyLoggedIn { get; }

    protected override bool CanShowIdentity()
    {
        if (LoginInputter == null)
        {
            return false;
        }

        if (HasCommsFailure)
        {
            return false;
        }

        // && binds tighter than ||. Showing is enabled before validation when the inputter can
        // submit, or at any time a warning is displayed, for example to retry after a no-drive
        // warning.
        return !HasValidatedLogin && LoginInputter.CanSubmit() || WarningMessage != null;
    }

    protected override void ShowIdentity()
    {
        // If the local check fails, nothing is shown and the previous warning stays.
        HasValidatedLogin = IsAlreadyLoggedIn || SafetyManager.AuthenticateLocally(LoginInputter);
        if (HasValidatedLogin)
        {
            WarningMessage = null;
            base.ShowIdentity();
        }
    }
}
