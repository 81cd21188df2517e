/*
 * Holds a username and password pair, fixed at construction, and treats two logins as equal only
 * when both strings match exactly; comparing with null gives false.
 */
#region Using Directives

using System;

#endregion

// ReSharper disable once CheckNamespace
namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Main
{
    public class BasicLogin : IEquatable<BasicLogin>
    {
        public BasicLogin(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; private set; }
        public string Password { get; private set; }

        public bool Equals(BasicLogin other)
        {
            if (other == null)
                return false;

            // The comparison is ordinal and case-sensitive, so "Admin" and "admin" count as
            // different usernames.
            return Username.Equals(other.Username) && Password.Equals(other.Password);
        }
    }
}
