/*
 * Holds a username and password pair that is fixed at construction and compared field by field for
 * equality.
 */
using System;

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
            {
                return false;
            }

            // Uses string.Equals, so both fields must match exactly in an ordinal, case-sensitive
            // comparison.
            return Username.Equals(other.Username) && Password.Equals(other.Password);
        }
    }
}
