namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Profiles {
    /// <summary>
    /// Manages <see cref="Profile"/>s for operating speeds.
    /// </summary>
    public class OperatingSpeedProfileManager : ProfileManager {
        /// <summary>
        /// Creates a <see cref="OperatingSpeedProfileManager"/>.
        /// </summary>
        /// <param name="profiles">The profiles to use.</param>
        internal OperatingSpeedProfileManager(Profile[] profiles) : base(profiles) {
            // With no bound parameter this selects the profile with ID 1, so operating speed
            // starts on V1.
            this.SelectProfile();
        }
    }
}
