namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
	using Common.Utils.MVVM.Commands;
	using CommandMessages;
	using CommandMessages.TunnelCommandMessages;
	using NLog;
	using SafetyUtilities.Enums;
	using SafetyUtilities.Main;
	using SafetyUtilities.Results;
	using SafetyUtilities.Structures;
	using SafetyUtilities.Wrappers;
	using State;
	using Strings;

	/// <summary>
	/// ChangeLoginDialog ViewModel class.
	/// </summary>
	public class ChangeLoginDialogViewModel : DialogViewModel
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private bool _hasLoggedIn;

		internal ChangeLoginDialogViewModel(SafetyManager safetyManager)
			: base(safetyManager)
		{
			Logger.Info("SAFETY_COMMAND: ChangeLoginDialog opening");
			this.LoginInputter = new LoginInputterViewModel(safetyManager.LoginSettingsManager.Username);
			this.LoginCreator = new LoginCreatorViewModel(safetyManager.LoginSettingsManager.Username);
			this.LoginCommand = new DelegateCommand(this.Login, this.CanLogin);
			this.ChangeLoginCommand = new DelegateCommand(this.ChangeLogin, this.CanChangeLogin);
			this.Subtitle = SR.ChangeLoginSubtitle;
		}

		/// <summary>
		/// Gets a field which holds the login inputter which will be used to login to change login.
		/// </summary>
		public LoginInputterViewModel LoginInputter { get; }

		/// <summary>
		/// Gets a field which holds the login creator which will be used change the login.
		/// </summary>
		public LoginCreatorViewModel LoginCreator { get; }

		/// <summary>
		/// Gets the login command.
		/// </summary>
		public DelegateCommand LoginCommand { get; }

		/// <summary>
		/// Gets the change login command.
		/// </summary>
		public DelegateCommand ChangeLoginCommand { get; }

		/// <summary>
		/// Gets or sets a value indicating whether we have logged in successfully.
		/// </summary>
		public bool HasLoggedIn
		{
			get
			{
				return this._hasLoggedIn;
			}

			private set
			{
				if (this._hasLoggedIn != value)
				{
					this._hasLoggedIn = value;
					this.RaisePropertyChanged(() => this.HasLoggedIn);
				}
			}
		}

		private bool CanChangeLogin()
		{
			if (!this.CanProceed())
			{
				return false;
			}

			if (!this.HasLoggedIn)
			{
				return false;
			}

			if (this.LoginCreator == null)
			{
				return false;
			}

			return this.LoginCreator.CanSubmit();
		}

		private void ChangeLogin()
		{
			if (!this.LoginCreator.Validate())
			{
				Logger.Warn("SAFETY_COMMAND: ChangeLoginDialog new login not valid - return");
				return;
			}

			BasicLogin newLogin = this.LoginCreator.CreateBasicLogin();
			// The new access data is built on a copy, so the manager's current block stays intact
			// until the module confirms the change; a failed or rejected command leaves local
			// state untouched.
			LidWrapper lidClone = this.SafetyManager.LidWrapper.Clone();
			CommandMessageResult result;
			// A local failure here is reported as IdentityFail, which the user sees as the local
			// and module logins differing.
			if (this.SafetyManager.SafetyComponent.InitialiseAccess(ref lidClone, newLogin) != InitialiseAccessResult.NoErrors)
			{
				result = CommandMessageResult.IdentityFail;
			}
			else
			{
				byte[] lidBytes = lidClone.ToBytes();

				// The request carries the current block for securing the channel and the clone's
				// bytes as the payload, so both versions must be passed.
				TunnelCommandRequest request = TunnelCommandRequest.CreateBlackChannel(
					this.SafetyManager.SafetyComponent,
					TunnelCommandCode.ChangeLogin,
					this.SafetyManager.LidWrapper,
					lidBytes);

				if (request == null)
				{
					Logger.Warn("ChangeLogin: Failed to create black channel");
					result = CommandMessageResult.BlackChannelCommandError;
				}
				else
				{
					TunnelCommandResponse response = this.SafetyManager.ProcessRequest(request);

					//// Update local logged in state
					this.SafetyManager.UpdateState(response.MessageResult);

					result = response.MessageResult;
					if (result == CommandMessageResult.Success)
					{
						// Only on success is the clone committed together with the new username.
						this.SafetyManager.CompleteChangeLogin(lidClone, this.LoginCreator.Username);
					}
				}
			}

			// Set before the warning is chosen, so a failure leaves the dialog marked as not
			// completed.
			this.HasCompletedSuccessfully = result == CommandMessageResult.Success;
			this.LoginCreator.WarningMessage = this.GetWarningForChangeLogin(result);
			if (this.LoginCreator.WarningMessage != null)
			{
				Logger.Warn("SAFETY_COMMAND: ChangeLoginDialog - LoginCreator.WarningMessage - " + this.LoginCreator.WarningMessage);
				return;
			}

			Logger.Info("SAFETY_COMMAND: ChangeLoginDialog - success");
		}

		private string GetWarningForChangeLogin(CommandMessageResult messageResult)
		{
			switch (messageResult)
			{
				case CommandMessageResult.Success:
					return null;

				case CommandMessageResult.InvalidRequest:
					// The module answers InvalidRequest both for a malformed request and when its
					// login block is full; the active fault tells the two apart.
					if (this.SafetyManager.ActiveFaultIsLoginBlockFull())
					{
						return SR.WarningMessage_TooManyLoginChanges;
					}

					return SR.WarningMessage_InvalidRequest;

				case CommandMessageResult.NotIdentified:
					return SR.WarningMessage_NotIdentified;

				case CommandMessageResult.IdentityFail:
					return SR.WarningMessage_LocalAndModuleLoginsAreDifferent;

				case CommandMessageResult.IdentityChangeFail:
					return SR.WarningMessage_IdentityChangeFail;

				// Any result without its own text still yields a non-null warning, so ChangeLogin
				// never logs success for it.
				default:
					Logger.Warn("GetWarningForChangeLogin: No description defined for result {0} of Change Login command", messageResult);
					return SR.WarningMessage_UnknownFailure;
			}
		}

		private bool CanLogin()
		{
			// Prevent logging in again if currently logged in, if CommsFailure has occurred or if the Login Inputter is missing or cannot submit
			if (this.HasCommsFailure)
			{
				return false;
			}

			if (this.HasLoggedIn)
			{
				return false;
			}

			if (this.LoginInputter == null)
			{
				return false;
			}

			return this.LoginInputter.CanSubmit();
		}

		private void Login()
		{
			// log out if other std logged in
			if (this.SafetyManager.IsModuleLoggedIn)
			{
				this.SafetyManager.Logout();
			}

			// Once true, CanLogin blocks further sign-ins and CanChangeLogin can enable the
			// change.
			this.HasLoggedIn = this.SafetyManager.AuthenticateLocally(this.LoginInputter);
		}
	}
}
