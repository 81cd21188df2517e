namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Profiles {
    using System;

    /// <summary>
    /// Event arguments for when the <see cref="ProfileManager"/> changes to a new <see cref="Profile"/>.
    /// </summary>
    public class ProfileChangedEventArgs : EventArgs {
        /// <summary>
        /// Creates a <see cref="ProfileChangedEventArgs"/>.
        /// </summary>
        /// <param name="newProfile">The new <see cref="Profile"/>.</param>
        public ProfileChangedEventArgs(Profile newProfile) {
            // May be null when the selected ID matches no profile.
            this.NewProfile = newProfile;
        }

        /// <summary>
        /// Gets the new <see cref="Profile"/>.
        /// </summary>
        public Profile NewProfile {
            get;
            // Only set in the constructor.
            private set;
        }
    }
}
