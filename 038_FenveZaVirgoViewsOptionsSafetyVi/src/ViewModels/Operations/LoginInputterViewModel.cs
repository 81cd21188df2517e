/*
 * Checks an entered username and password against an existing login. AuthenticateLocally passes
 * them, with the given LidWrapper, to SafetyComponent.AccessControl and reports a mismatch through
 * WarningMessage.
 */
using FenveZa.Virgo.Views.Options.SafetyUtilities;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;
using System.Diagnostics.CodeAnalysis;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    public class LoginInputterViewModel : LoginEditorViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal LoginInputterViewModel(string initialUsername)
            : base(initialUsername)
        {
        }

        /// <summary>
        /// Returns true if username and password matches that created with last commission
        /// Otherwise, sets WarningMessage and returns false
        /// </summary>
        internal bool AuthenticateLocally(SafetyComponent sc, LidWrapper lidWrapper)
        {
            var basicLogin = CreateBasicLogin();

            // Any result other than NoErrors counts as a failure. A success also clears an earlier
            // warning, so CanSubmit can pass again.
            bool authenticated = sc.AccessControl(lidWrapper, basicLogin) == SafetyUtilities.Results.AccessControlResult.NoErrors;
            WarningMessage = authenticated ? null : SR.WarningMessage_IncorrectLocalLoginId;
            return authenticated;
        }
    }
}
