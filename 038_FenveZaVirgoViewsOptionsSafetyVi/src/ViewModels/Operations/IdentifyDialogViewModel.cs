/*
 * Base view model for dialogs that confirm a device identity in two steps. ShowIdentity asks the
 * SafetyManager to display the identity and, on success, moves DeviceVerifier to the stage where
 * the keypad code is shown. VerifyIdentity then sends the round-trip code the user entered and
 * closes the dialog on success. Subclasses decide when showing is allowed and set
 * HasValidatedLogin, which gates verifying together with CanProceed and the verifier. Each command
 * result becomes a localized warning, null on success.
 */
using System;
using System.Linq.Expressions;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages;
using FenveZa.Virgo.Views.Options.SafetyViews.Operations;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;

public abstract class IdentifyDialogViewModel : DialogViewModel
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Written only by subclasses through the protected setter, once their login step has passed.
    /// </summary>
    private bool _hasValidatedLogin;

    internal IdentifyDialogViewModel(SafetyManager safetyManager) : base(safetyManager)
    {
        ShowIdentityCommand = new DelegateCommand(ShowIdentity, CanShowIdentity);
        VerifyIdentityCommand = new DelegateCommand(VerifyIdentity, CanVerifyIdentity);

        DeviceVerifier = new DeviceVerifierViewModel(this);
    }

    public DelegateCommand ShowIdentityCommand { get; }

    public DelegateCommand VerifyIdentityCommand { get; }

    public DeviceVerifierViewModel DeviceVerifier { get; }

    public bool HasValidatedLogin
    {
        get => _hasValidatedLogin;
        protected set
        {
            // Notifies only on a real change, so assigning the same value again raises no event.
            if (_hasValidatedLogin != value)
            {
                _hasValidatedLogin = value;

                RaisePropertyChanged(() => HasValidatedLogin);
            }
        }
    }

    protected abstract bool CanShowIdentity();

    protected virtual void ShowIdentity()
    {
        var result = SafetyManager.ShowIdentity();
        if (result == CommandMessageResult.Success)
        {
            // The verifier advances only on success. On failure its stage is left as it was and
            // only the warning changes.
            DeviceVerifier.VerifierStage = DeviceVerifierStage.KeypadShownCode;
        }

        // Success maps to null, so a successful show also clears any earlier warning.
        WarningMessage = GetWarningForShowIdentity(result);
    }

    protected virtual void VerifyIdentity()
    {
        // Cleared first, so a call that throws leaves no stale warning behind, only a log entry.
        WarningMessage = null;

        var code = DeviceVerifier.KeypadRoundTripCode;
        try
        {
            var result = SafetyManager.VerifyIdentity(code);

            // Set before CloseDialog runs, so CloseDialog overrides can read the outcome.
            HasCompletedSuccessfully = (result == CommandMessageResult.Success);
            WarningMessage = GetWarningForVerifyIdentity(result);

            if (HasCompletedSuccessfully)
            {
                CloseDialog();
            }
        }
        catch (Exception ex)
        {
            // The exception is swallowed: HasCompletedSuccessfully keeps its previous value and
            // the dialog stays open.
            Logger.Warn(ex, "Failed to find identity code");
        }
    }

    /// <summary>
    /// Unlisted results are logged and shown as an unknown failure rather than left without text.
    /// </summary>
    private string GetWarningForVerifyIdentity(CommandMessageResult messageResult)
    {
        switch (messageResult)
        {
            case CommandMessageResult.AlreadyIdentified:
                return SR.WarningMessage_AlreadyIdentified;

            case CommandMessageResult.CodeFailure:
                return SR.WarningMessage_MismatchVerifyIdentityCode;

            case CommandMessageResult.IdentityFail:
                return SR.WarningMessage_IncorrectLoginId;

            case CommandMessageResult.IncorrectSessionId:
                return SR.WarningMessage_IncorrectSessionId;

            case CommandMessageResult.NoConnectedDrive:
                return SR.WarningMessage_NoConnectedDrive;

            case CommandMessageResult.Success:
                return null;

            default:
                Logger.Warn("No description defined for result {0} of Verify Identity command", messageResult);
                return SR.WarningMessage_UnknownFailure;
        }
    }

    /// <summary>
    /// Show covers fewer results than verify. CodeFailure, for example, falls to the default branch
    /// here.
    /// </summary>
    private string GetWarningForShowIdentity(CommandMessageResult messageResult)
    {
        switch (messageResult)
        {
            case CommandMessageResult.AlreadyIdentified:
                return SR.WarningMessage_AlreadyIdentified;

            case CommandMessageResult.NoConnectedDrive:
                return SR.WarningMessage_NoConnectedDrive;

            case CommandMessageResult.Success:
                return null;

            default:
                Logger.Warn("No description defined for result {0} of Show Identity command", messageResult);
                return SR.WarningMessage_UnknownFailure;
        }
    }

    /// <summary>
    /// All three must hold: the base CanProceed check, a validated login, and a verifier that is
    /// ready to confirm.
    /// </summary>
    private bool CanVerifyIdentity()
    {
        if (!CanProceed())
        {
            return false;
        }

        if (!HasValidatedLogin)
        {
            return false;
        }

        return DeviceVerifier.CanConfirmAction();
    }

    public override void Dispose()
    {
        // Tidy any settings changes
        SafetyManager.TidySessionAfterIdentify();

        DeviceVerifier.Dispose();

        base.Dispose();
    }
}
