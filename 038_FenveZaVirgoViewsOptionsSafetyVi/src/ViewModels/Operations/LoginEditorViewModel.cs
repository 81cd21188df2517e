/*
 * Holds the username, the password as a SecureString and a warning text, and leaves to derived
 * login forms how strict the password check is and what is done with the login. Changing the
 * username or password clears the warning. CanSubmit needs an empty warning, so a rejected attempt
 * keeps submit disabled until the user edits an input. CreateBasicLogin builds a BasicLogin from
 * the stored values, unpacking the password through an unmanaged BSTR that is zeroed afterwards.
 */
using FenveZa.Virgo.Views.Options.SafetyUtilities.Main;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Common.Utils.MVVM.ViewModels;
using NLog;
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    public abstract class LoginEditorViewModel : ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private string _username;
        private SecureString _securePassword;
        private string _warningMessage;

        protected LoginEditorViewModel(string initialUsername)
        {
            Username = initialUsername;
        }

        public string Username
        {
            get { return _username; }
            set
            {
                if (_username != value)
                {
                    _username = value;

                    // Setting this to null will ensure CanSubmit is called and commands re-evaluated
                    WarningMessage = null;

                    RaisePropertyChanged(() => Username);
                }
            }
        }

        public SecureString SecurePassword
        {
            get { return _securePassword; }
            // Stores the reference as given, with no equality check or change event. Only
            // CanSubmit, CreateBasicLogin and the derived checks read it.
            set
            {
                _securePassword = value;

                // Setting this to null will ensure CanSubmit is called and commands re-evaluated
                WarningMessage = null;
            }
        }

        public string WarningMessage
        {
            get { return _warningMessage; }
            // The setter is internal so that derived forms can post failures such as a rejected
            // login.
            internal set
            {
                if (_warningMessage != value)
                {
                    _warningMessage = value;

                    RaisePropertyChanged(() => WarningMessage);
                    RaisePropertyChanged(() => HasWarningMessage);
                }
            }
        }

        public bool HasWarningMessage => WarningMessage != null;

        /// <summary>
        /// Submit needs a non-blank username, a password that passes CanSubmitPassword, and no
        /// pending warning. LoginCreatorViewModel adds a check of the confirmation password.
        /// </summary>
        internal virtual bool CanSubmit()
        {
            return !string.IsNullOrWhiteSpace(Username)
                   && CanSubmitPassword(SecurePassword)
                   && WarningMessage == null;
        }

        /// <summary>
        /// The password becomes an ordinary managed string here. GetString returns null for a null
        /// password or a failed conversion, and that null goes into BasicLogin as it is.
        /// </summary>
        internal BasicLogin CreateBasicLogin()
        {
            var unsecurePassword = GetString(SecurePassword);
            return new BasicLogin(Username, unsecurePassword);
        }

        /// <summary>
        /// By default only a non-empty password is required; LoginCreatorViewModel raises the
        /// minimum to 6 characters.
        /// </summary>
        protected virtual bool CanSubmitPassword(SecureString securePassword)
        {
            return securePassword != null && securePassword.Length > 0;
        }

        /// <summary>
        /// The BSTR is a temporary unmanaged copy. The returned string is built from it before the
        /// finally block zeroes and frees it.
        /// </summary>
        private static string GetString(SecureString secureString)
        {
            if (secureString == null)
            {
                return null;
            }

            IntPtr ptr = IntPtr.Zero;

            try
            {
                // Convert the SecureString into a pointer to an unmanaged BSTR string (UTF-16)
                ptr = Marshal.SecureStringToBSTR(secureString);

                // Convert the pointer back to a normal .NET string for use in your application
                return Marshal.PtrToStringBSTR(ptr);
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to convert secure string");
                return null;
            }
            finally
            {
                // Always zero and free the unmanaged memory to avoid leaving the password in memory
                if (ptr != IntPtr.Zero)
                {
                    Marshal.ZeroFreeBSTR(ptr);
                }
            }
        }
    }
}
