/*
 * Dialog view model for logging in with the credentials typed into LoginInputter, which is
 * prefilled with the saved username. LoginCommand is enabled when the base CanProceed passes and
 * the inputter can submit. Login authenticates locally, logs out any existing module session, and
 * sends the login with ProjectOnlyLogin. On success it saves the username if it changed and closes
 * the dialog. On failure the dialog stays open with the mapped warning on the inputter.
 */
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Virgo.Views.Options.SafetyViews.Operations;
using FenveZa.Virgo.Views.Options.SafetyViews.Security;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.Utils;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;

public class LoginDialogViewModel : DialogViewModel
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Passed straight to SafetyManager.Login, so it must be set before the command runs.
    /// </summary>
    public bool ProjectOnlyLogin { get; set; }

    internal LoginDialogViewModel(SafetyManager safetyManager) : base(safetyManager)
    {
        // Starts from the last saved username, so the user usually only has to enter the rest.
        LoginInputter = new LoginInputterViewModel(safetyManager.LoginSettingsManager.Username);

        LoginCommand = new DelegateCommand(Login, CanLogin);

        Subtitle = SR.LoginSubtitle;
    }

    public LoginInputterViewModel LoginInputter { get; private set;}

    public DelegateCommand LoginCommand { get; private set; }

    private bool CanLogin()
    {
        if (!CanProceed())
        {
            return false;
        }

        if (LoginInputter == null)
        {
            return false;
        }

        return LoginInputter.CanSubmit();
    }

    private void Login()
    {
        // A failed local check returns before any device traffic and sets no warning here.
        if (!SafetyManager.AuthenticateLocally(LoginInputter))
        {
            return;
        }
        
        // The wait cursor covers the whole logout/login round trip and is released by the using
        // block even if a call throws.
        using (new NestedWaitCursor())
        {
            // Log-off before to make sure you're not mistakenly re-starting a logged-in session -
            // also clears session Ids
            if (SafetyManager.IsModuleLoggedIn)
            {
                SafetyManager.Logout();
                // Authenticates again after the logout, so the following Login starts from a fresh
                // local authentication.
                SafetyManager.AuthenticateLocally(LoginInputter);
            }

            var loginResult = SafetyManager.Login(ProjectOnlyLogin);
            HasCompletedSuccessfully = loginResult == CommandMessages.CommandMessageResult.Success;
            // The warning goes on the inputter rather than the dialog, and success sets it to
            // null.
            LoginInputter.WarningMessage = GetWarningForLogin(loginResult);
        }

        if (HasCompletedSuccessfully)
        {
            // Settings are rewritten only when the name differs. A saved name "a" with "a" typed
            // saves nothing, while "b" typed replaces it.
            if (SafetyManager.LoginSettingsManager.Username != LoginInputter.Username)
            {
                // Save last login
                SafetyManager.LoginSettingsManager.LoginSettings = new LoginSettings(SafetyManager.LidWrapper, LoginInputter.Username);
                SafetyManager.LoginSettingsManager.Save();
            }

            CloseDialog();
        }
    }

    /// <summary>
    /// Maps device login results to user text, and logs any result without its own message.
    /// </summary>
    private string GetWarningForLogin(CommandMessages.CommandMessageResult messageResult)
    {
        switch (messageResult)
        {
            case CommandMessages.CommandMessageResult.Success:
                return null;
            case CommandMessages.CommandMessageResult.InvalidRequest:
                return SR.WarningMessage_InvalidRequest_Login;
            case CommandMessages.CommandMessageResult.IdentityFail:
                return SR.WarningMessage_IncorrectLoginId;
            case CommandMessages.CommandMessageResult.NotIdentified:
                return SR.WarningMessage_NotIdentified;
            case CommandMessages.CommandMessageResult.Timeout:
                return SR.WarningMessage_Timeout;
            case CommandMessages.CommandMessageResult.TransmitError:
                return SR.WarningMessage_TransmitError;
            default:
                Logger.Warn("Login failed with unhandled reason {0}", messageResult);
                return SR.WarningMessage_UnknownFailure;
        }
    }
}
