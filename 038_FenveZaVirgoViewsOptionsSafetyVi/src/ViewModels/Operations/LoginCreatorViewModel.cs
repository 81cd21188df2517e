using FenveZa.Virgo.Views.Options.SafetyUtilities.Main;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Virgo.Views.Options.SafetyViews.Security;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    /// <summary>
    /// Editor for a new login: password from 6 to 20 characters, not only whitespace, entered twice
    /// identically; username not blank and at most 20 characters.
    /// </summary>
    public class LoginCreatorViewModel : LoginEditorViewModel
    {
        private const int PasswordMinLength = 6;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private SecureString _confirmationSecurePassword;

        internal LoginCreatorViewModel(string initialUsername)
            : base(initialUsername)
        {
        }

        public SecureString ConfirmationSecurePassword
        {
            get { return _confirmationSecurePassword; }
            // Replaces the reference only; the earlier SecureString is not disposed here.
            set
            {
                _confirmationSecurePassword = value;

                // Setting this to null will ensure CanSubmit is called and commands re-evaluated
                WarningMessage = null;
            }
        }

        internal override bool CanSubmit()
        {
            return base.CanSubmit()
                   && CanSubmitPassword(ConfirmationSecurePassword);
        }

        /// <summary>
        /// Sets WarningMessage to the first rule broken, so its result and the message always
        /// agree.
        /// </summary>
        internal bool Validate()
        {
            WarningMessage = GetWarningForValidation();

            // Returns true if no warning message
            return WarningMessage == null;
        }

        internal LoginSettings CreateLoginSettings(SafetyUtilities.SafetyComponent sc)
        {
            var newBasicLogin = CreateBasicLogin();
            
            LidWrapper lidWrapper = null;

            // Only None counts as success; the new settings keep the wrapper filled in by
            // InitialiseAccess.
            if (sc.InitialiseAccess(ref lidWrapper, newBasicLogin) == SafetyUtilities.Results.InitialiseAccessResult.NoErrors)
            {
                return new LoginSettings(lidWrapper, newBasicLogin.Username);
            }

            Logger.Warn("New login settings are not defined");
            WarningMessage = SR.LoginWarning_NewLoginNotDefined;
            return null;
        }

        /// <summary>
        /// Raises the base rule from non-empty to the 6 character minimum, so CanSubmit and the
        /// base check both use it.
        /// </summary>
        protected override bool CanSubmitPassword(SecureString securePassword)
        {
            return securePassword != null && securePassword.Length >= PasswordMinLength;
        }

        private string GetWarningForValidation()
        {
            // Check passwords are defined
            if (SecurePassword == null || ConfirmationSecurePassword == null)
            {
                return SR.LoginWarning_PasswordsNotDefined;
            }

            // Check if username is blank
            if (string.IsNullOrWhiteSpace(Username))
            {
                return SR.LoginWarning_UsernameBlank;
            }

            // Check if username is longer than max length allowed
            if (Username.Length > 20)
            {
                return SR.LoginWarning_UsernameTooLong;
            }

            // Check if password is empty
            if (SecurePassword.Length == 0)
            {
                return SR.LoginWarning_PasswordEmpty;
            }

            // Check if password is too short
            if (SecurePassword.Length < PasswordMinLength)
            {
                return SR.LoginWarning_PasswordTooShort;
            }

            // Check if password is too long
            if (SecurePassword.Length > 20)
            {
                return SR.LoginWarning_PasswordTooLong;
            }

            // Check if password is whitespace
            if (IsWhitespace(SecurePassword))
            {
                return SR.LoginWarning_PasswordBlank;
            }

            // Check if passwords are identical
            if (!AreEqual(SecurePassword, ConfirmationSecurePassword))
            {
                return SR.LoginWarning_PasswordsDoNotMatch;
            }

            return null;
        }

        private bool AreEqual(SecureString ss1, SecureString ss2)
        {
            if (ss1 == null || ss2 == null)
            {
                return false;
            }

            if (ss1.Length != ss2.Length)
            {
                return false;
            }

            IntPtr pstr1 = IntPtr.Zero;
            IntPtr pstr2 = IntPtr.Zero;

            try
            {
                // Convert both secure strings to BSTR (binary strings in memory)
                pstr1 = Marshal.SecureStringToBSTR(ss1);
                pstr2 = Marshal.SecureStringToBSTR(ss2);

                // Read the byte length stored just before the BSTR pointer
                int length1 = Marshal.ReadInt32(pstr1, -4);
                int length2 = Marshal.ReadInt32(pstr2, -4);

                if (length1 != length2)
                {
                    return false;
                }

                // Compare each byte at each position
                for (int i = 0; i < length1; i++)
                {
                    byte b1 = Marshal.ReadByte(pstr1, i);
                    byte b2 = Marshal.ReadByte(pstr2, i);

                    if (b1 != b2)
                    {
                        // Returns at the first difference, so the time taken depends on where the
                        // strings differ.
                        return false; // strings don’t match
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to compare two secure strings");
                return false;
            }
            finally
            {
                // Ensure memory is cleared even if exception occurs
                if (pstr1 != IntPtr.Zero)
                {
                    Marshal.ZeroFreeBSTR(pstr1);
                }

                if (pstr2 != IntPtr.Zero)
                {
                    Marshal.ZeroFreeBSTR(pstr2);
                }
            }
        }

        private static bool IsWhitespace(SecureString secureString)
        {
            if (secureString == null)
            {
                return false;
            }

            IntPtr s = IntPtr.Zero;

            try
            {
                s = Marshal.SecureStringToBSTR(secureString);

                // bstrLen seems to be the number of characters * 2
                int bstrLen = Marshal.ReadInt32(s, -4);
                if (bstrLen == 0)
                {
                    // Empty string
                    return true;
                }

                // Because this is a BSTR UTF16 string, go over it by twos
                for (int i = 0; i < bstrLen; i += 2)
                {
                    char c = (char)Marshal.ReadInt16(s, i);
                    if (!char.IsWhiteSpace(c))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to determine whether password contains whitespace only");
                // A failed check counts as not whitespace, so validation goes on to the next rule.
                return false;
            }
            finally
            {
                // Always free the unmanaged memory with the BSTR
                if (s != IntPtr.Zero)
                {
                    Marshal.ZeroFreeBSTR(s);
                }
            }
        }
    }
}
